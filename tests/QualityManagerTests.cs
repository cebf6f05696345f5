/*
 * For each resolution, resets the engine, sets the screen size, adds a QualityManager and expects
 * the level it picks: high for large screens, medium for mid-size and low for small.
 */
using UnityEngine;
using Xunit;

[Collection("scene")]
public class QualityManagerTests
{
    [Fact]
    public void PicksQualityFromScreenSize()
    {
        var cases = new[] { (1920, 1080, QualityOptions.High), (1024, 768, QualityOptions.Medium), (480, 320, QualityOptions.Low) };
        foreach (var (width, height, quality) in cases)
        {
            Engine.Reset();
            Screen.SetResolution(width, height, false);
            new GameObject("QualityManager").AddComponent<QualityManager>();
            Assert.Equal((int)quality, QualitySettings.GetQualityLevel());
        }
    }
}
