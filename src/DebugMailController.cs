/*
 * Shows a debug form and, on send, hides it and mails the typed message followed by the collected
 * log text to the entered address.
 */
using UnityEngine;

public class DebugMailController : MonoBehaviour
{
    #region Private fields

    [SerializeField]
    protected UIInput mail;

    [SerializeField]
    protected UIInput message;

    [SerializeField]
    protected GameObject view;

    #endregion

    #region Public methods

    public void Show()
    {
        view.SetActive(true);
    }

    public void Send()
    {
        view.SetActive(false);
        // The user's message comes first and the logger output is appended directly after it, with
        // no separator.
        var text = message.value + Logger.GetText();
        EMail.Send(text, mail.value, "Log");
    }

    #endregion
}
