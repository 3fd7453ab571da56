/*
 * Singleton HUD that sets the round label from the current stage's area and forwards player state
 * to the PlayerPanel at the PlayerConsole's index. Each refresh reads CharacterManager's player at
 * that same index, so panels and players must be ordered alike.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hud : MonoBehaviour {
	public static Hud inst;

	[SerializeField]
	Text round;
	[SerializeField]
	PlayerPanel [] playerPanels;

	void Awake ()
	{
		inst = this;
	}
	// Use this for initialization
	void Start ()
	{
		round.text = "RD " + (int)GameController.inst.currentStage.area;
	}
	public void RefreshPanel ( PlayerConsole p )
	{
		playerPanels [ (int)p ].Init ( CharacterManager.inst.players [ (int)p ] );
	}
	public void RefreshHp ( PlayerConsole p )
	{
		var avatar = CharacterManager.inst.players [ (int)p ].avatar;
		playerPanels [ (int)p ].RefreshHp ( avatar.hp , avatar.maxHp );
	}
	public void RefreshExp ( PlayerConsole p )
	{
		var data = CharacterManager.inst.players [ (int)p ];
		// A next-level exp threshold exists only below the last level; at max level -1 is passed,
		// and the panel shows dashes.
		if ( data.level < data.levelConfig.levels.Length - 1 )
			playerPanels [ (int)p ].RefreshExp ( data.EXP ,
				data.levelConfig.levels [ data.level + 1 ].exp );
		else
			playerPanels [ (int)p ].RefreshExp ( data.EXP , -1 );
	}
	public void RefreshOpponent ( PlayerConsole p )
	{
		var opponent = CharacterManager.inst.players [ (int)p ].avatar.Opponent;
		if ( opponent != null )
			playerPanels [ (int)p ].RefreshEnemyHp ( true ,opponent.hp , opponent.maxHp );
		else
			playerPanels [ (int)p ].RefreshEnemyHp ( false );
	}
}
