/// <summary>
/// Derives from Popup and declares no members of its own.
/// </summary>
public class MenuPopup : Popup
{
}
