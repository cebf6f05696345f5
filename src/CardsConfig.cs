/// <summary>
/// Holds two card arrays: bonus-game cards and coins cards.
/// </summary>
public class CardsConfig
{
    public CardOfFate[] bonusGameCards;

    public CoinsCardOfFate[] coinsCards;
}
