/*
 * Tweens one float property of its renderer's material to and fro until stopped; stopping puts the
 * value it had back.
 */
using DG.Tweening;
using UnityEngine;

namespace WeldeLia
{
	public class MaterialTween : MonoBehaviour
	{
		public string property = "_FlashAmount";
		public float to = 1f;
		public float duration = 0.1f;

		float from;

		public void BeginTweening()
		{
			Material material = GetComponent<Renderer>().material;
			from = material.GetFloat(property);
			DOTween.To(() => material.GetFloat(property), x => material.SetFloat(property, x), to, duration)
				.SetLoops(-1, LoopType.Yoyo)
				.SetId(GetInstanceID());
		}

		public void StopTweening()
		{
			DOTween.Kill(GetInstanceID());
			GetComponent<Renderer>().material.SetFloat(property, from);
		}
	}
}
