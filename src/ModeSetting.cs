/*
 * On Awake, writes the version, console, channel and language into SaveManager, resets battle data
 * to round one, counts one more play, and applies the frame rate and music volume.
 */
using System;
using UnityEngine;

public class ModeSetting : MonoBehaviour
{
	[SerializeField]
	private GameVersion version = GameVersion.Formal;

	[SerializeField]
	private Console console;

	[SerializeField]
	private Channel channel;

	[SerializeField]
	private Language language;

	[SerializeField]
	private int fps;

	[SerializeField]
	[Range(0f, 1f)]
	private float bgmVolume;

	private void Awake()
	{
		// Factory wipes the saved data before the new values are written.
		if (version == GameVersion.Factory)
		{
			SaveManager.ClearSaveData();
		}
		SaveManager.GameVersion = (int)version;
		SaveManager.GameConsole = (int)console;
		SaveManager.GameChannel = (int)channel;
		SaveManager.GameLanguage = (int)language;
		BattleData battleData = new BattleData();
		battleData.Init();
		SaveManager.BattleData = battleData;
		SaveManager.Played++;
		// An fps of zero or less leaves the engine's target frame rate unchanged.
		if (fps > 0)
		{
			Application.targetFrameRate = fps;
		}
		SaveManager.BgmVolume = bgmVolume;
	}
}
