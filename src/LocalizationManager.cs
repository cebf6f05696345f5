/*
 * Singleton that merges every English localization file into one table when it awakes and
 * translates keys from it.
 */
using System.Collections.Generic;

public class LocalizationManager : BaseGenericSingleton<LocalizationManager>
{
    private readonly Dictionary<string, string> texts = new Dictionary<string, string>();

    protected override void UniqueAwake()
    {
        foreach (var file in ResourcesManager.Instance.LoadCommonLocalizationFiles(Language.EN))
        {
            foreach (var text in file.Texts)
            {
                // Later files overwrite earlier ones on the same key.
                texts[text.Key] = text.Value;
            }
        }
    }

    public string GetTranslationText(string key)
    {
        string text;
        // An unknown key comes back unchanged, so a missing text shows its key instead.
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
