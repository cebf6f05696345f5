/// <summary>
/// Runs its actions in sequence by chaining each to the next through AddNextAction and closing the
/// chain with a step that invokes this action's own next actions; with no actions that step runs at
/// once.
/// </summary>
public class LinearMultyAction : ExecutingAction
{
    private readonly ExecutingAction[] actions;

    public LinearMultyAction(ExecutingAction[] actions)
    {
        this.actions = actions;
    }

    public override void Execute()
    {
        for (int i = 0; i < actions.Length - 1; i++)
        {
            actions[i].AddNextAction(actions[i + 1]);
        }

        ExecutingAction last = new FunctionalityAction(InvokeNextActions);
        if (actions.Length == 0)
        {
            last.Execute();
            return;
        }

        actions[actions.Length - 1].AddNextAction(last);
        actions[0].Execute();
    }
}
