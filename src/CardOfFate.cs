/// <summary>
/// Plain data holder: two text keys and a sprite name.
/// </summary>
public class CardOfFate
{
    public string descriptionKey;

    public string nameKey;

    public string spriteName;
}
