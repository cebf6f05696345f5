/// <summary>
/// Starts every child action at once and runs its own next actions only after each child has
/// reported finishing. Execute zeroes the count and hooks a counting FunctionalityAction onto all
/// children before it starts any of them. With three children, the third report makes the count 3,
/// which equals the length, so the next actions run then; an empty array runs them at once.
/// </summary>
public class ParallelMultyAction : ExecutingAction
{
    private readonly ExecutingAction[] actions;
    private int finished;

    public ParallelMultyAction(ExecutingAction[] actions)
    {
        this.actions = actions;
    }

    public override void Execute()
    {
        finished = 0;
        foreach (var action in actions)
        {
            action.AddNextAction(new FunctionalityAction(OnActionFinished));
        }

        foreach (var action in actions)
        {
            action.Execute();
        }

        if (actions.Length == 0)
        {
            InvokeNextActions();
        }
    }

    private void OnActionFinished()
    {
        finished++;
        if (finished == actions.Length)
        {
            InvokeNextActions();
        }
    }
}
