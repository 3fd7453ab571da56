/*
 * Holds per-level EXP thresholds and max HP; GetLevel indexes directly, so the level must lie
 * within 0 to levels.Length - 1.
 */
using System;
using UnityEngine;

public class LevelConfig : MonoBehaviour
{
	public AvatarLevel[] levels;

	public AvatarLevel GetLevel(int level)
	{
		return levels[level];
	}
}
[Serializable]
public class AvatarLevel
{
	public int exp;

	public int maxHp;
}
