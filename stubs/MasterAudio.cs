// Stand-in for MasterAudio (sound): there is no sound device here; each call is only logged.
using System.Collections.Generic;

public static class MasterAudio
{
    public static readonly List<string> Log = new List<string>();

    public static void PlaySound(string soundName) { Log.Add("PlaySound " + soundName); }

    public static void StopAllOfSound(string soundName) { Log.Add("StopAllOfSound " + soundName); }

    public static void FadeOutAllOfSound(string soundName, float fadeTime) { Log.Add("FadeOutAllOfSound " + soundName); }
}
