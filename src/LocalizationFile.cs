/*
 * Parses key=value lines into a dictionary, splitting at the first '=' and trimming both sides.
 */
using System.Collections.Generic;
using System.IO;

public class LocalizationFile
{
    public LocalizationFile(TextReader reader)
    {
        Texts = new Dictionary<string, string>();
        string line;
        while ((line = reader.ReadLine()) != null)
        {
            var separator = line.IndexOf('=');
            // Lines without '=' or starting with it are skipped; a repeated key keeps its last
            // value, and "a=b=c" maps a to "b=c".
            if (separator > 0)
            {
                Texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
            }
        }
    }

    public Dictionary<string, string> Texts { get; private set; }
}
