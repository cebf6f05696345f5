/// <summary>
/// Picks one element at random with even odds; an empty array throws.
/// </summary>
public static class MathUtility
{
    public static T SelectRandomValue<T>(T[] values)
    {
        return values[UnityEngine.Random.Range(0, values.Length)];
    }
}
