/*
 * Holds the round number and the state of two fighters: wins, HP, ap and ssp.
 */
using System;

[Serializable]
public class BattleData
{
	public int currentRound = 1;

	public CharacterData[] characters = new CharacterData[2];

	public void Init()
	{
		currentRound = 1;
		// Init builds a new array with new entries, each reset to 500 HP, so references to the old
		// entries are no longer part of the battle data.
		characters = new CharacterData[2];
		characters[0] = new CharacterData();
		characters[0].Init();
		characters[1] = new CharacterData();
		characters[1].Init();
	}
}
[Serializable]
public class CharacterData
{
	public int winned;

	public int hp = 500;

	public int ap;

	public int ssp;

	public void Init()
	{
		winned = 0;
		hp = 500;
		ap = 0;
		ssp = 0;
	}
}
