using System.IO;

public class LocalizationFile
{
    public LocalizationFile(TextReader reader)
    {
    }
}
