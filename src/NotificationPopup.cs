/// <summary>
/// A Popup subtype that adds nothing to what it inherits.
/// </summary>
public class NotificationPopup : Popup
{
}
