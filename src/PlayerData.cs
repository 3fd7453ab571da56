/*
 * Tracks the player's level, EXP, lives and continues.
 */
using UnityEngine;

public class PlayerData : MonoBehaviour
{
	public int level;

	private int exp;

	public int life = 5;

	public int continueTime = 2;

	public LevelConfig levelConfig;

	public AvatarController avatar;

	public PlayerConsole console;

	public int EXP
	{
		set
		{
			// At the top level the new value is ignored but the HUD still refreshes; on level-up
			// EXP resets to zero, so with a threshold of 100, setting 130 leaves 0.
			if (level < levelConfig.levels.Length - 1)
			{
				exp = value;
				if (exp >= levelConfig.levels[level + 1].exp)
				{
					exp = 0;
					level++;
					avatar.OnLevelUp();
				}
			}
			Hud.inst.RefreshExp(console);
		}
		get
		{
			return exp;
		}
	}

	public AvatarLevel GetLevel()
	{
		return levelConfig.levels[level];
	}
}
