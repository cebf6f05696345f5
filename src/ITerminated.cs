/// <summary>
/// Implemented by actions that can be stopped before they finish, such as WinVisualiser's line
/// display.
/// </summary>
public interface ITerminated
{
    void Terminate();
}
