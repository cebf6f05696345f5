/// <summary>
/// Converts to a new, empty GlobalGameFlow; it carries no data of its own.
/// </summary>
public class GameFlowData
{
    public GlobalGameFlow ToGlobalGameFlow()
    {
        return new GlobalGameFlow();
    }
}
