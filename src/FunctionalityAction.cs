using System;

public class FunctionalityAction : ExecutingAction
{
    private readonly Action function;

    public FunctionalityAction(Action function)
    {
        this.function = function;
    }

    public override void Execute()
    {
        // Next actions start only after the delegate returns; if it throws, the chain stops here.
        function();
        InvokeNextActions();
    }
}
