/*
 * Checks how chained actions pass control on. A linear chain starts each action only after the one
 * before it finishes, and a parallel group starts all its members and goes on once every member
 * has finished (at once when it has none). An action whose connections were broken does not
 * continue the chain. Manual actions let each test decide when an action finishes.
 */
using Xunit;

public class ActionChainTests
{
    // An action that finishes when the test says so.
    private class Manual : ExecutingAction
    {
        /// <summary>
        /// Set by Execute, so a test can see whether the chain has started this action yet.
        /// </summary>
        public bool Ran;

        public override void Execute()
        {
            Ran = true;
        }

        /// <summary>
        /// Finishing is what starts whatever follows; until a test calls this, the chain waits.
        /// </summary>
        public void Done()
        {
            InvokeNextActions();
        }
    }

    [Fact]
    public void LinearRunsEachAfterTheLastFinished()
    {
        var (a, b, done) = (new Manual(), new Manual(), false);
        new LinearMultyAction(new ExecutingAction[] { a, b, new FunctionalityAction(() => done = true) }).Execute();
        Assert.Equal((true, false), (a.Ran, b.Ran));
        a.Done();
        Assert.Equal((true, false), (b.Ran, done));
        b.Done();
        Assert.True(done);
    }

    [Fact]
    public void ParallelStartsAllAndGoesOnWhenAllFinished()
    {
        var (a, b, done) = (new Manual(), new Manual(), false);
        var parallel = new ParallelMultyAction(new ExecutingAction[] { a, b });
        new LinearMultyAction(new ExecutingAction[] { parallel, new FunctionalityAction(() => done = true) }).Execute();
        Assert.Equal((true, true), (a.Ran, b.Ran));
        b.Done();
        Assert.False(done);
        a.Done();
        Assert.True(done);

        done = false;
        new LinearMultyAction(new ExecutingAction[] { new ParallelMultyAction(new ExecutingAction[0]), new FunctionalityAction(() => done = true) }).Execute();
        Assert.True(done);
    }

    [Fact]
    public void BrokenConnectionDoesNotGoOn()
    {
        var (a, done) = (new Manual(), false);
        new LinearMultyAction(new ExecutingAction[] { a, new FunctionalityAction(() => done = true) }).Execute();
        // Done after BreakConnections must leave the following action unrun.
        a.BreakConnections();
        a.Done();
        Assert.False(done);
    }
}
