public class MinigamesManager : BaseGenericSingleton<MinigamesManager>
{
    public void StartDoublerGame(int coins)
    {
    }

    public void ShowBonusGameWithPrize(int coins)
    {
    }

    public void ShowBonusGameWithAd()
    {
    }
}
