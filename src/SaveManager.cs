/*
 * Persists settings, menu selections, unlock lists and battle progress as static properties over
 * CryptoPrefs, which this file refers to as PlayerPrefs. Each property reads or writes its key on
 * every access, and the class keeps no copy, so the next read sees any value set anywhere. Keys
 * are the GameSaveType or UnlockType names, with a player number appended for the per-player
 * settings. Structured data is stored as JsonUtility text: BattleData as one object, and each
 * unlock type as an UnlockedData list of ids.
 */
using System.Collections.Generic;
using UnityEngine;
using PlayerPrefs = CryptoPrefs;

/// <summary>
/// Wraps the id list in a class with a field, because JsonUtility serializes objects rather than a
/// bare list.
/// </summary>
[System.Serializable]
public class UnlockedData
{
    public List<int> unlockedList = new List<int>();
}

public class SaveManager : MonoBehaviour
{
    public static int RestoreDlg;

    /// <summary>
    /// Integer settings read as 0 until their key has been written.
    /// </summary>
    public static int GameConsole { get { return PlayerPrefs.GetInt(GameSaveType.Console.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.Console.ToString(), value); } }
    public static int GameVersion { get { return PlayerPrefs.GetInt(GameSaveType.Version.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.Version.ToString(), value); } }
    public static int GameChannel { get { return PlayerPrefs.GetInt(GameSaveType.Channel.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.Channel.ToString(), value); } }
    public static int GameMode { get { return PlayerPrefs.GetInt(GameSaveType.GameMode.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.GameMode.ToString(), value); } }
    public static int GameLanguage { get { return PlayerPrefs.GetInt(GameSaveType.Language.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.Language.ToString(), value); } }
    public static int Played { get { return PlayerPrefs.GetInt(GameSaveType.Played.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.Played.ToString(), value); } }

    public static int SelectedPlayer { get { return PlayerPrefs.GetInt(GameSaveType.SelectedPlayer.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedPlayer.ToString(), value); } }
    public static int SelectedBattlefield { get { return PlayerPrefs.GetInt(GameSaveType.SelectedBattlefield.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedBattlefield.ToString(), value); } }
    /// <summary>
    /// Per-player keys append the player number to the enum name, so 1P uses SelectedController1
    /// and 2P uses SelectedController2. The other 1P and 2P pairs below follow the same pattern.
    /// </summary>
    public static int SelectedController1P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedController.ToString() + 1, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedController.ToString() + 1, value); } }
    public static int SelectedController2P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedController.ToString() + 2, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedController.ToString() + 2, value); } }
    public static int SelectedInputDevice1P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedInputDevice.ToString() + 1, 0); } set { Debug.LogError("1p " + value); PlayerPrefs.SetInt(GameSaveType.SelectedInputDevice.ToString() + 1, value); } }
    public static int SelectedInputDevice2P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedInputDevice.ToString() + 2, 0); } set { Debug.LogError("2p " + value); PlayerPrefs.SetInt(GameSaveType.SelectedInputDevice.ToString() + 2, value); } }

    public static int SelectedCharacter1P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedCharacter.ToString() + 1, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedCharacter.ToString() + 1, value); } }
    public static int SelectedCharacter2P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedCharacter.ToString() + 2, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedCharacter.ToString() + 2, value); } }
    public static int SelectedSkin1P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedSkin.ToString() + 1, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedSkin.ToString() + 1, value); } }
    public static int SelectedSkin2P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedSkin.ToString() + 2, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedSkin.ToString() + 2, value); } }
    public static int SelectedPalette1P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedPalette.ToString() + 1, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedPalette.ToString() + 1, value); } }
    public static int SelectedPalette2P { get { return PlayerPrefs.GetInt(GameSaveType.SelectedPalette.ToString() + 2, 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedPalette.ToString() + 2, value); } }
    public static int SelectedChapter { get { return PlayerPrefs.GetInt(GameSaveType.SelectedChapter.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedChapter.ToString(), value); } }
    public static int SelectedLevel { get { return PlayerPrefs.GetInt(GameSaveType.SelectedLevel.ToString(), 0); } set { PlayerPrefs.SetInt(GameSaveType.SelectedLevel.ToString(), value); } }

    /// <summary>
    /// Volumes read as 1.0 until first saved.
    /// </summary>
    public static float SoundVolume { get { return PlayerPrefs.GetFloat(GameSaveType.SoundVolume.ToString(), 1.0f); } set { PlayerPrefs.SetFloat(GameSaveType.SoundVolume.ToString(), value); } }
    public static float BgmVolume { get { return PlayerPrefs.GetFloat(GameSaveType.BgmVolume.ToString(), 1.0f); } set { PlayerPrefs.SetFloat(GameSaveType.BgmVolume.ToString(), value); } }

    /// <summary>
    /// Each read parses the stored JSON into a new BattleData, or returns a fresh one if nothing is
    /// stored. Changes to the returned object are therefore kept only after it is assigned back
    /// through the setter.
    /// </summary>
    public static BattleData BattleData { get { string dataStr = PlayerPrefs.GetString(GameSaveType.BattleData.ToString(), string.Empty); if (string.IsNullOrEmpty(dataStr)) { return new BattleData(); } return JsonUtility.FromJson<BattleData>(dataStr); } set
        {
            PlayerPrefs.SetString(GameSaveType.BattleData.ToString(), JsonUtility.ToJson(value));
        } }

    /// <summary>
    /// Removes every key in the store, including unlock lists and volumes. Afterwards every
    /// property returns its default.
    /// </summary>
    public static void ClearSaveData()
    {
        PlayerPrefs.DeleteAll();
    }

    /// <summary>
    /// Reads the JSON list for one unlock type. An empty value gives an empty list. Text containing
    /// a closing brace is parsed, and if parsing fails the text is logged and an empty list is
    /// returned. Any other text is also logged and treated as nothing unlocked.
    /// </summary>
    public static UnlockedData GetUnlockedData(UnlockType type)
    {
        string keyStr = type.ToString();
        string unlocked = PlayerPrefs.GetString(keyStr, string.Empty);
        if (string.IsNullOrEmpty(unlocked))
        {
            return new UnlockedData();
        }
        if (unlocked.Contains("}"))
        {
            try
            {
                return JsonUtility.FromJson<UnlockedData>(unlocked);
            }
            catch
            {
                Debug.LogError(unlocked);
                return new UnlockedData();
            }
        }
        Debug.LogError(unlocked);
        return new UnlockedData();
    }

    /// <summary>
    /// The stored list is read and parsed again on every call.
    /// </summary>
    public static bool IsUnlocked(UnlockType type, int id)
    {
        var data = GetUnlockedData(type);
        return data.unlockedList.Contains(id);
    }

    public static void Unlock(UnlockType type, int id)
    {
        OnUnlock(type, id);
    }

    /// <summary>
    /// Reads the list, appends the id and writes it back. The id is appended even when it is
    /// already present, so the list can hold duplicates; IsUnlocked still returns true for them.
    /// </summary>
    static void OnUnlock(UnlockType type, int id)
    {
        var data = GetUnlockedData(type);
        data.unlockedList.Add(id);
        PlayerPrefs.SetString(type.ToString(), JsonUtility.ToJson(data));
    }
}
