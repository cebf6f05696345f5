/*
 * An action that runs a coroutine on its owner and, once that coroutine completes, executes the
 * actions chained after it.
 */
using System.Collections;
using UnityEngine;

public class CoroutineAction : ExecutingAction
{
    private readonly MonoBehaviour owner;
    private readonly IEnumerator coroutine;

    public CoroutineAction(MonoBehaviour owner, IEnumerator coroutine)
    {
        this.owner = owner;
        this.coroutine = coroutine;
    }

    public override void Execute()
    {
        owner.StartCoroutine(Run());
    }

    private IEnumerator Run()
    {
        yield return coroutine;
        InvokeNextActions();
    }
}
