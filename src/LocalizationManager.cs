public class LocalizationManager : BaseGenericSingleton<LocalizationManager>
{
    public string GetTranslationText(string key)
    {
        return key;
    }
}
