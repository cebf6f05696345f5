/// <summary>
/// Static slots holding the current game logic wrapper and global game flow.
/// </summary>
public static class GameContext
{
    #region Public properties

    public static GameLogicWrapper GameLogic { get; set; }

    public static GlobalGameFlow CurrentGameFlow { get; set; }

    #endregion
}
