/*
 * A plain holder for a name, an icon string and a Texture2D.
 */
using UnityEngine;

public class SyncGameInfo
{
    public string name;

    public string icon;

    public Texture2D texture;
}
