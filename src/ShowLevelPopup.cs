/*
 * PlayMaker action that finishes its state at once unless a new level was reached; in that case it
 * waits for the level popup to hide.
 */
using HutongGames.PlayMaker;

[ActionCategory("Multi slot")]
public class ShowLevelPopup : GameStateFsmAction
{
    public override void OnEnter()
    {
        base.OnEnter();

        if (diamondsController.CheckNewLevel())
        {
            diamondsController.LevelPopup.Hided += LevelPopup_Hided;
        }
        else
        {
            FinishState();
        }
    }

    private void LevelPopup_Hided()
    {
        // Unsubscribes first so the handler finishes the state only once per entry.
        diamondsController.LevelPopup.Hided -= LevelPopup_Hided;
        FinishState();
    }
}
