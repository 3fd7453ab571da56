/*
 * Draws one player's panel: HP and enemy HP bars, lives, level icons and experience text. Max-HP
 * bars are sized at one UI unit of width per hit point, and the fill shows the current fraction.
 * When the enemy's hp drops below zero, the enemy bar blinks until it has fill again or about two
 * seconds pass, then hides.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerPanel : MonoBehaviour {
	[SerializeField]
	Image hpBar;
	[SerializeField]
	Image hpMaxBar;
	[SerializeField]
	Image enemyHpBar;
	[SerializeField]
	Image enemyHpMaxBar;
	[SerializeField]
	Text life;
	[SerializeField]
	Image [] levels;
	[SerializeField]
	Sprite [] levelIcons;
	[SerializeField]
	Text expDesc;
	bool isBlinking = false;

	public void Init ( PlayerData data )
	{
		// Max HP comes from the current level's config entry.
		RefreshHp ( data.avatar.hp , data.levelConfig.levels [ data.level ].maxHp );
		if ( data.avatar.Opponent != null )
			RefreshEnemyHp ( true , data.avatar.Opponent.hp , data.avatar.Opponent.maxHp );
		else
			RefreshEnemyHp ( false );
		life.text = "PL X" + data.life;
		RefreshLevel ( data.level );
		if ( data.level < data.levelConfig.levels.Length - 1 )
			RefreshExp ( data.EXP , data.levelConfig.levels [ data.level + 1 ].exp );
		else
			RefreshExp ( data.EXP , -1 );
	}
	public void RefreshHp ( int hp , int maxHp )
	{
		hpMaxBar.rectTransform.sizeDelta = new Vector2 ( maxHp * 1f , hpMaxBar.rectTransform.sizeDelta.y );
		// Example: hp 30 of maxHp 120 fills 0.25; fractions outside 0..1 are clamped.
		hpBar.fillAmount = Mathf.Clamp01 ( (float)hp / (float)maxHp );
	}
	public void RefreshEnemyHp ( bool isShow , int hp = 0 , int maxHp = 0 )
	{
		enemyHpMaxBar.gameObject.SetActive ( isShow );
		// The height is copied from the player's own max bar, so both bars share one height.
		enemyHpMaxBar.rectTransform.sizeDelta = new Vector2 ( maxHp * 1f , hpMaxBar.rectTransform.sizeDelta.y );
		enemyHpBar.fillAmount = Mathf.Clamp01 ( (float)hp / (float)maxHp );
		if(hp<0)
		{
			Blink ();
		}
	}
	void Blink ()
	{
		// A blink already running is not restarted.
		if ( isBlinking )
			return;
		StopCoroutine ( "DoBlink" );
		StartCoroutine ( DoBlink () );
	}
	IEnumerator DoBlink ()
	{
		isBlinking = true;
		// The duration in seconds, counted down by fixedDeltaTime per toggle; with a step of 0.02
		// that is about 100 toggles.
		float timer = 2;
		while ( timer > 0 )
		{
			enemyHpMaxBar.enabled = !enemyHpMaxBar.enabled;
			yield return new WaitForSeconds ( Time.fixedDeltaTime );
			timer -= Time.fixedDeltaTime;
			// Stops early once the enemy bar has any fill again, leaving the bar visible and
			// active.
			if ( enemyHpBar.fillAmount > 0 )
			{
				enemyHpMaxBar.enabled = true;
				isBlinking = false;
				yield break;
			}
		}
		isBlinking = false;
		enemyHpMaxBar.enabled = true;
		enemyHpMaxBar.gameObject.SetActive ( false );
	}
	public void RefreshExp ( int exp , int maxExp )
	{
		// Counts are zero-padded to three digits: 45 of 200 shows "EXP 045/200". A max of zero or
		// less shows dashes.
		if ( maxExp > 0 )
			expDesc.text = "EXP " + exp.ToString ( "000" ) + "/" + maxExp.ToString ( "000" );
		else
			expDesc.text = "EXP ---/---";
	}
	public void RefreshLevel ( int level  )
	{
		// Slots up to and including `level` get icon 1, and later slots get icon 0: level 2 with
		// four slots gives 1, 1, 1, 0.
		for ( int i = 0 ; i != levels.Length ; ++i )
		{
			levels [ i ].sprite = levelIcons [ level < i ? 0 : 1 ];
		}
	}
}
