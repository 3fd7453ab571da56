/*
 * Plays sound effects through one AudioSource, picking each clip by using the enum value as an
 * index into sfxes, so the array order must follow the enum order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterSfx : MonoBehaviour
{
	[SerializeField]
	private AudioSource aus;

	[SerializeField]
	private AudioClip[] sfxes;

	public AudioClip Play(CharacterSfxType type, int loop = 0, float interval = 0f)
	{
		if (type == CharacterSfxType.None)
		{
			return null;
		}
		AudioClip audioClip = sfxes[(int)type];
		if (audioClip != null)
		{
			// A loop of 0 or 1 plays once; the clip is returned at once even while repeats
			// continue in the coroutine.
			if (loop > 1)
			{
				StartCoroutine(DoLoopPlay(audioClip, loop, interval));
			}
			else
			{
				aus.PlayOneShot(audioClip);
			}
		}
		return audioClip;
	}

	private IEnumerator DoLoopPlay(AudioClip clip, int loop, float interval)
	{
		int i = 0;
		while (i < loop)
		{
			aus.PlayOneShot(clip);
			// Without an interval the clip's own length is used, so three loops of a 0.5 s clip
			// start at 0, 0.5 and 1.0 s.
			if (interval > 0f)
			{
				yield return new WaitForSeconds(interval);
			}
			else
			{
				yield return new WaitForSeconds(clip.length);
			}
			i++;
		}
		yield return 0;
	}

	public bool IsPlaying()
	{
		return aus.isPlaying;
	}
}
