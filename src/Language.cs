/// <summary>
/// Languages for the localization files; only English exists.
/// </summary>
public enum Language
{
    EN
}
