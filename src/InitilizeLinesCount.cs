/*
 * Writes the number of lines to show into an FSM variable. It counts the simple win lines plus one
 * for a free-spin line, so two simple lines and a free-spin line give 3.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class InitilizeLinesCount : GameStateFsmAction
{
    public FsmInt linesCount;

    public override void OnEnter()
    {
        base.OnEnter();

        SpinResult result = GameLogic.SpinResult;
        int playWinLinesNumber = result.AllSimpleLines.Count;

        if (result.FreespinLine != null)
        {
            playWinLinesNumber ++;
        }

        linesCount.Value = playWinLinesNumber;
        FinishState();
    }
}
