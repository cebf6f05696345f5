/// <summary>
/// A CardOfFate subtype that declares no members of its own.
/// </summary>
public class CoinsCardOfFate : CardOfFate
{
}
