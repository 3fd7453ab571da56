/*
 * Tracks every fighter by side and ends the screen when a side is emptied. Fighters join through
 * AddMember and leave through RemoveMember. Callers read or act on one side through GetGang,
 * Foreach and HitAll. Character prefabs are looked up by CharacterType, numbered by their order in
 * the characters list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager : MonoBehaviour
{
    public static CharacterManager inst;
    [SerializeField] PlayerData p1;
    [SerializeField] PlayerData p2;
    public PlayerData[] players;
    [SerializeField] List<AvatarController> characters = new List<AvatarController>();

    List<AvatarController> allAvatars = new List<AvatarController>();
    Dictionary<Gang, List<AvatarController>> gangDict = new Dictionary<Gang, List<AvatarController>>();
    Dictionary<CharacterType, AvatarController> characterDict = new Dictionary<CharacterType, AvatarController>();

    private void Awake()
    {
        inst = this;
        // Links each player's avatar back to its PlayerData during Awake, before any Start runs.
        foreach (var p in players)
        {
            p.avatar.player = p;
        }
        var count = 0;
        // The first list entry becomes CharacterType 0, the second becomes 1, and so on, so the
        // list must follow the enum order.
        foreach (var c in characters)
        {
            characterDict.Add((CharacterType)count, c);
            count++;
        }
    }

    private void Start()
    {
        InitPlayers();
    }

    public void AddMember(AvatarController member)
    {
        allAvatars.Add(member);
        if (!gangDict.ContainsKey(member.gang))
        {
            gangDict.Add(member.gang, new List<AvatarController>());
        }
        gangDict[member.gang].Add(member);
    }

    public void RemoveMember(AvatarController member)
    {
        allAvatars.Remove(member);
        if (gangDict.ContainsKey(member.gang))
        {
            gangDict[member.gang].Remove(member);
        }

        // The Justice and MadGear lists must both exist by this point, because they are indexed
        // directly. An emptied Justice side is checked before an emptied MadGear side. The
        // member's object is destroyed here only when neither side became empty.
        if (gangDict[Gang.Justice].Count == 0)
        {
            GameController.inst.OnAllPlayerLose();
        }
        else if (gangDict[Gang.MadGear].Count == 0)
        {
            GameController.inst.OnScreenEnemyClear();
        }
        else
        {
            Destroy(member.gameObject);
        }
    }

    /// <summary>
    /// Creates an empty list for a side not seen before, so this never returns null.
    /// </summary>
    public List<AvatarController> GetGang(Gang gang)
    {
        if (!gangDict.ContainsKey(gang))
        {
            gangDict.Add(gang, new List<AvatarController>());
        }
        return gangDict[gang];
    }

    /// <summary>
    /// The loop runs over the live list, so the callback must not add or remove members of the same
    /// side.
    /// </summary>
    public void Foreach(Gang gang, Action<AvatarController> onAvatar)
    {
        var members = GetGang(gang);
        foreach (var m in members)
        {
            onAvatar(m);
        }
    }

    public void HitAll(AvatarController attacker, Gang gang)
    {
        // Every member of the side takes the attacker's Born attack.
        Foreach(gang, (AvatarController obj) =>
        {
            obj.OnHit(attacker.GetAttack(AttackType.Born));
        });
    }

    void InitPlayers()
    {
    }

    public AvatarController GetCharacter(CharacterType type)
    {
        if (characterDict.ContainsKey(type))
        {
            return characterDict[type];
        }
        return null;
    }
}
