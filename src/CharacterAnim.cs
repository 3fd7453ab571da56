/*
 * Plays character animations by state name and keeps the controller's clips in a lookup keyed by
 * name. Start fills the lookup, so GetAnimClip returns null before it runs, and every Play variant
 * goes through PlayAnim, which records currentAnim.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterAnim : MonoBehaviour
{
	[SerializeField]
	private Animator ani;

	[HideInInspector]
	public CharacterAnimType currentAnim;

	private Dictionary<string, AnimationClip> clipDict = new Dictionary<string, AnimationClip>();

	private void Start()
	{
		foreach (AnimationClip animationClip in ani.runtimeAnimatorController.animationClips)
		{
			// The key drops everything up to the first underscore and is lowercased, so
			// "Hero_Punch" becomes "punch" and a name without an underscore is kept whole; when
			// two clips share a key, the first one wins.
			string key = animationClip.name.Substring(animationClip.name.IndexOf('_') + 1).ToLower();
			if (!clipDict.ContainsKey(key))
			{
				clipDict.Add(key, animationClip);
			}
		}
	}

	public AnimatorStateInfo PlayAnim(CharacterAnimType type)
	{
		ani.speed = 1f;
		ani.Play(type.ToString());
		currentAnim = type;
		return ani.GetCurrentAnimatorStateInfo(0);
	}

	public void PlayAnimInSpeed(CharacterAnimType type, float animSpeed)
	{
		PlayAnim(type);
		ani.speed = animSpeed;
	}

	public void PlayAnimInTime(CharacterAnimType type, float playTime = 0f)
	{
		if (playTime <= 0f)
		{
			PlayAnimInSpeed(type, 1f);
		}
		else
		{
			// Speed is the length of the layer-0 state playing before the switch divided by
			// playTime, so a 1.2 s state with playTime 0.6 gives speed 2.
			float animSpeed = ani.GetCurrentAnimatorStateInfo(0).length / playTime;
			PlayAnimInSpeed(type, animSpeed);
		}
	}

	public AnimationClip GetAnimClip(CharacterAnimType type)
	{
		if (clipDict.ContainsKey(type.ToString().ToLower()))
		{
			return clipDict[type.ToString().ToLower()];
		}
		Debug.LogError(type.ToString());
		return null;
	}
}
