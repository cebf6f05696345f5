/// <summary>
/// Integer ids for the three games, in the same order as the GameLogicList members.
/// </summary>
public static class GameMechanic
{
    public const int MythicMaiden = 0;
    public const int Angler = 1;
    public const int StarBurst = 2;
}
