/*
 * Tracks one skill's input sequence against a countdown. InputController calls Count, GetFrame and
 * Progress in turn, and Clear resets both the step and the timer.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;

public class Skill : MonoBehaviour
{
	public List<State> conditions;

	public int conditionSkill;

	public InputFrame[] inputs;

	public int level = 1;

	public int inputTime = 60;

	public int pre;

	public int stay;

	public int recover;

	public CharacterAnimType anim;

	public Projectile proj;

	public int projDelay;

	public CharacterSfxType sfx;

	public CloseLevel[] closeDescForAi;

	public List<BehaviorType> typeDescForAi;

	private int frameProgress;

	private int timer;

	private void Start()
	{
		Clear();
	}

	public void Count()
	{
		timer--;
		// When the timer runs out, any partial sequence is dropped.
		if (timer <= 0)
		{
			Clear();
		}
	}

	public InputFrame GetFrame()
	{
		// inputs must not be empty, since the current step indexes it.
		return inputs[frameProgress];
	}

	public bool Progress()
	{
		// Matching the first frame restarts the timer, so the whole sequence must finish within
		// inputTime Count calls from that point; with three frames the third match returns true.
		if (frameProgress == 0)
		{
			Clear();
		}
		frameProgress++;
		return frameProgress >= inputs.Length;
	}

	public void Clear()
	{
		timer = inputTime;
		frameProgress = 0;
	}
}
[Serializable]
public class InputFrame
{
	public InputKeyData[] inputs;
}
