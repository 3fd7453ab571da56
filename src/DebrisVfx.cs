/*
 * Plays a debris burst. For the Barrel type, Release flips every debris sprite, tweens the first
 * two sprites sideways and upward over 1.5 seconds, and blinks each one on its own coroutine. It
 * reads debris[0] and debris[1], so at least two sprites must be assigned.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
public class DebrisVfx : MonoBehaviour {
	[SerializeField]
	DebrisType type;
	[SerializeField]
	SpriteRenderer [] debris;

	public enum DebrisType {
		Barrel
	}

	public void Release ( bool isFlip )
	{
		// These are the screen's left and right world x positions, each moved 0.5 inward; the
		// vector's magnitude, doubled, sets how far the debris travels.
		var maxArea = new Vector2 (
			Camera.main.ScreenToWorldPoint ( new Vector3 ( 0 , 0 , 0 ) ).x + 0.5f ,
			Camera.main.ScreenToWorldPoint ( new Vector3 ( Screen.width , 0 , 0 ) ).x - 0.5f );
		if ( type == DebrisType.Barrel )
		{
			foreach ( var d in debris )
				d.flipX = !isFlip;
			// A sign of 1 (flipped) moves the debris left, and -1 moves it right.
			int sign = isFlip ? 1 : -1;
			debris [ 0 ].transform.DOLocalMove ( debris [ 0 ].transform.localPosition + Vector3.up * 3 + Vector3.left * maxArea.magnitude * 2 * sign , 1.5f )
			.SetEase ( Ease.Linear );
			debris [ 1 ].transform.DOLocalMove ( debris [ 1 ].transform.localPosition + Vector3.up * 1 + Vector3.left * maxArea.magnitude * 2 * sign , 1.5f )
			.SetEase ( Ease.Linear );
			Blink ( debris [ 0 ] , 60 );
			Blink ( debris [ 1 ] , 60 );
		}
	}
	void Blink ( SpriteRenderer target , int blinkTime )
	{
		StartCoroutine ( DoBlink ( target , blinkTime ) );
	}
	IEnumerator DoBlink ( SpriteRenderer target , int blinkTime )
	{
		int timer = 0;
		// Visibility is toggled once per fixed time step; 60 is an even count, so the sprite ends
		// visible if it started visible.
		while ( timer < blinkTime )
		{
			target.enabled = !target.enabled;
			timer += 1;
			yield return new WaitForSeconds ( Time.fixedDeltaTime );
		}
	}
}
