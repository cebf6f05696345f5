/*
 * Emits coin particles. The amount comes from a fractional size or from a list of win records, and
 * nothing plays when that amount is zero.
 */
using System.Collections.Generic;
using GameLogic;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CoinsAnimation : MonoBehaviour {
	public void Show(float size)
	{
		// Lerp clamps size to 0..1, so the count stays between 0 and 40. For example, 0.5 gives
		// 20.
		var coinsCount = (int)Mathf.Lerp(0, 40, size);
		Show(coinsCount);
	}

	public void Show(List<GameTotalWinRecord> winSize) {
		int coinsCount = 0;

		// Each matching record overwrites the count, so the last listed class decides it. An empty
		// list gives 0.
		foreach (var record in winSize)
		{
			switch (record.classWin)
			{
				case GameClassWin.cwSmall:
					coinsCount = 3;
					break;
				case GameClassWin.cwMedium:
					coinsCount = 9;
					break;
				case GameClassWin.cwBig:
					coinsCount = 18;
					break;
				case GameClassWin.cwExtraBig:
					coinsCount = 30;
					break;
				case GameClassWin.cwUltraBig:
					coinsCount = 40;
					break;
			}
		}

		Show(coinsCount);
	}

	private void Show(int coinsCount)
	{
		if (coinsCount > 0)
		{
			// The rate is the count plus one per second. For example, 9 coins emit at 10.
			particleSystem.emissionRate = coinsCount + 1;
			particleSystem.Play();
		}
	}
}
