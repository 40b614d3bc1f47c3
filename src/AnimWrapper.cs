/*
 * Drives the Animation component of one game object under a single wrap mode. Named clips can be
 * played forward from the start or backward from the end, stopped, or snapped straight to their
 * first or last frame without playing.
 */
using UnityEngine;
public class AnimWrapper
{
	private GameObject animGO;

	private Animation animation;

	public bool IsPlaying
	{
		get
		{
			return animation.isPlaying;
		}
	}

	public AnimWrapper(GameObject animGO, WrapMode wrapMode)
	{
		this.animGO = animGO;
		animation = animGO.animation;
		animation.wrapMode = wrapMode;
	}

	public void PlayBackwards(string name)
	{
		// Starting at the clip's length with speed -1 runs it from its last frame back to its
		// first.
		animation[name].time = animation[name].length;
		animation[name].speed = -1f;
		animation.Play(name);
	}

	public void Play(string name)
	{
		animation[name].time = 0f;
		animation[name].speed = 1f;
		animation.Play(name);
	}

	public void ResetImmediateToFirst(string name)
	{
		animation.Stop(name);
		// Sampling poses the object at that frame at once, without waiting for an update.
		animGO.SampleAnimation(animation[name].clip, 0f);
	}

	public void ResetImmediateToLast(string name)
	{
		animation.Stop(name);
		animGO.SampleAnimation(animation[name].clip, animation[name].length);
	}

	public void Stop(string name, bool reset)
	{
		animation.Stop(name);
		if (reset)
		{
			// A reversed clip rests at frame zero, where a forward one starts, so a reset puts
			// either back there.
			ResetImmediateToFirst(name);
		}
	}
}
