/// <summary>
/// Makes one callback a button's only click handler, so repeated calls never stack handlers.
/// </summary>
public static class GameObjectUtility
{
    public static void SetEventDelegate(this UIButton button, EventDelegate.Callback callback)
    {
        button.onClick.Clear();
        button.onClick.Add(new EventDelegate(callback));
    }
}
