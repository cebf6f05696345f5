/*
 * Chooses the quality level once from the longer screen side: above 1400 pixels is high, above 680
 * is medium, anything else is low. For example, 1280x720 gives medium.
 */
using UnityEngine;

public class QualityManager : BaseGenericSingleton<QualityManager> {
	protected override void UniqueAwake()
	{
		base.UniqueAwake();
		var maxSize = Mathf.Max(Screen.width, Screen.height);
		if (maxSize > 1400) {
			QualitySettings.SetQualityLevel((int)QualityOptions.High);
		}
		else if (maxSize > 680) {
			QualitySettings.SetQualityLevel((int)QualityOptions.Medium);
		}
		else {
			QualitySettings.SetQualityLevel((int)QualityOptions.Low);
		}
	}
}
