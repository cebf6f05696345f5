/*
 * Switches between a free-spin background sprite and a plain one, and leaves both untouched when
 * the free-spin sprite is unassigned.
 */
using UnityEngine;

public class Background : MonoBehaviour
{
    [SerializeField]
    protected UISprite freeSpinBackground;

    [SerializeField]
    protected UISprite simpleBackground;

    public void SetFreeSpinMode(bool freeSpin)
    {
        if (freeSpinBackground != null)
        {
            freeSpinBackground.enabled = freeSpin;
            simpleBackground.enabled = !freeSpin;
        }
    }
}
