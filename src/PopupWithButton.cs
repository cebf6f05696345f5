/// <summary>
/// Another Popup subtype with no members beyond those it inherits.
/// </summary>
public class PopupWithButton : Popup
{
}
