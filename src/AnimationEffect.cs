/*
 * Plays a show clip when the effect is used and swaps to the idle clip once the show clip
 * finishes; hiding plays the hide sound and stops animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimationEffect : Effect {
	[SerializeField]
	protected string idleAnimationName;

	[SerializeField]
	protected string showAnimationName;

	[SerializeField]
	protected Animation animationComponent;
	
	public override void Use()
	{
		base.Use();
		animationComponent.Play(showAnimationName);
		StartCoroutine(Show());
	}

	private IEnumerator Show() {
		// The wait equals the show clip's full length in seconds, so the idle clip starts just as
		// the show clip ends.
		var time = animationComponent[showAnimationName].length;
		yield return new WaitForSeconds(time);
		animationComponent.Play(idleAnimationName);
	}

	public override void Hide()
	{
		MasterAudio.PlaySound(hideSound);
		animationComponent.Stop();
	}
}
