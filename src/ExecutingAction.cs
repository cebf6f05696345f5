/*
 * Base of chainable actions: each keeps a list of follow-up actions that subclasses run when they
 * are done.
 */
using System.Collections.Generic;

public abstract class ExecutingAction
{
    private readonly List<ExecutingAction> nextActions = new List<ExecutingAction>();

    public static ExecutingAction Empty
    {
        get { return new FunctionalityAction(() => { }); }
    }

    public abstract void Execute();

    public void AddNextAction(ExecutingAction action)
    {
        nextActions.Add(action);
    }

    public void BreakConnections()
    {
        nextActions.Clear();
    }

    protected void InvokeNextActions()
    {
        // Loops over a copy, so a follow-up that adds or clears links while it runs doesn't break
        // the loop.
        foreach (var action in nextActions.ToArray())
        {
            action.Execute();
        }
    }
}
