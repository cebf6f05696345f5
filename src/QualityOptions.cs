/// <summary>
/// Three quality choices, valued 0, 1 and 2 in declared order.
/// </summary>
public enum QualityOptions
{
    Low,
    Medium,
    High
}
