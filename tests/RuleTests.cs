/*
 * Rule tests for save data, input decoding, skill sequences, levels, screen endings, hits, AI
 * choices, items, barrels and paused music. Most tests start a scene with Play.Start, which points
 * PlayerPrefs at a fresh temp file, then drive it with key scripts through Play.Keys and check the
 * scene's state; others build components directly after Engine.Reset. Three helpers build raw
 * input, input frames and reflective calls to members the tests cannot reach. Parallel runs are
 * disabled for the assembly because tests change shared static state such as Console.Out,
 * PlayerPrefs.path and Application.targetFrameRate.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    /// <summary>
    /// Builds raw input from key and state pairs, storing each under its key with type set to that
    /// same key.
    /// </summary>
    static RawInputData Raw(params (InputKey key, KeyState state)[] keys)
    {
        var raw = new RawInputData();
        foreach (var k in keys) raw.inputKeys[k.key] = new InputKeyData { type = k.key, state = k.state };
        return raw;
    }

    /// <summary>
    /// Each key becomes one InputKeyData with its state left at the default; no keys gives an empty
    /// frame, which the input test expects to match any input.
    /// </summary>
    static InputFrame Frame(params InputKey[] keys)
    {
        return new InputFrame { inputs = keys.Select(k => new InputKeyData { type = k }).ToArray() };
    }

    /// <summary>
    /// Finds an instance method by name, public or not, and invokes it; a missing name makes
    /// GetMethod return null, so Invoke fails, and an overloaded name throws an
    /// AmbiguousMatchException.
    /// </summary>
    static object Call(object target, string method, params object[] args)
    {
        return target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
    }

    [Fact]
    public void FactoryVersionWipesTheSavesBeforeWritingAndNoFpsKeepsTheFrameRate()
    {
        Engine.Reset();
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        SaveManager.Played = 5;
        SaveManager.Unlock(UnlockType.UnlockedCharacter, 2);
        Application.targetFrameRate = 30;
        // The holder starts inactive so the version field is set before the component wakes on
        // activation.
        var holder = new GameObject("ModeSetting");
        holder.SetActive(false);
        Scene.Set(holder.AddComponent<ModeSetting>(), "version", GameVersion.Factory);
        holder.SetActive(true);
        // Played becomes 1, not 0, and the unlock is gone, so the earlier saves were wiped.
        Assert.Equal(1, SaveManager.Played);
        Assert.False(SaveManager.IsUnlocked(UnlockType.UnlockedCharacter, 2));
        Assert.Equal((int)GameVersion.Factory, SaveManager.GameVersion);
        Assert.Equal(30, Application.targetFrameRate);
    }

    [Fact]
    public void UnlockTextGoodBadAndEmpty()
    {
        Play.Start();
        var log = new StringWriter();
        var console = System.Console.Out;
        // Errors go to the console, so output is captured and restored in finally even if an
        // assert throws.
        System.Console.SetOut(log);
        try
        {
            Assert.Empty(SaveManager.GetUnlockedData(UnlockType.UnlockedMode).unlockedList);
            // Duplicates in stored text survive the round trip unchanged.
            CryptoPrefs.SetString("UnlockedMode", "{\"unlockedList\":[1,1,3]}");
            Assert.Equal(new List<int> { 1, 1, 3 }, SaveManager.GetUnlockedData(UnlockType.UnlockedMode).unlockedList);
            // Unlocking an id already present still appends it, making four entries.
            SaveManager.Unlock(UnlockType.UnlockedMode, 1);
            Assert.Equal(4, SaveManager.GetUnlockedData(UnlockType.UnlockedMode).unlockedList.Count);
            // Valid data must log nothing; the two bad strings below must each be logged.
            Assert.Equal("", log.ToString());
            CryptoPrefs.SetString("UnlockedMode", "{broken}");
            Assert.False(SaveManager.IsUnlocked(UnlockType.UnlockedMode, 1));
            CryptoPrefs.SetString("UnlockedMode", "no braces");
            Assert.Empty(SaveManager.GetUnlockedData(UnlockType.UnlockedMode).unlockedList);
        }
        finally
        {
            System.Console.SetOut(console);
        }
        Assert.Contains("{broken}", log.ToString());
        Assert.Contains("no braces", log.ToString());
    }

    [Fact]
    public void InputDataTurboFacingAndInputFrames()
    {
        // Turbo A held counts as A by default and as released, but not as held, and it counts as
        // neither X nor Y.
        var turbo = new InputData { isFaceRight = true, data = Raw((InputKey.TurboA, KeyState.Stay)) };
        Assert.True(turbo.HasA());
        Assert.True(turbo.HasA(KeyState.OnRelease));
        Assert.False(turbo.HasA(KeyState.Stay));
        Assert.True(turbo.HasNoXY());

        // Facing left, Left is the forward key, so a frame naming Right, meaning forward, matches
        // while one naming Left does not.
        var left = new InputData { isFaceRight = false, data = Raw((InputKey.Left, KeyState.OnPress), (InputKey.Down, KeyState.Stay)) };
        Assert.True(left.HasForwardKey(KeyState.OnPress));
        Assert.False(left.HasBackwardKey(KeyState.OnPress));
        Assert.True(left.ContainInputFrame(Frame(InputKey.Down, InputKey.Right)));
        Assert.False(left.ContainInputFrame(Frame(InputKey.Left)));
        Assert.True(left.ContainInputFrame(Frame()));
        // A Start frame does not match a Start press.
        Assert.False(new InputData { data = Raw((InputKey.Start, KeyState.OnPress)) }.ContainInputFrame(Frame(InputKey.Start)));

        // With opposite directions held together, x resolves to Left and y to Up.
        var both = new InputData { data = Raw((InputKey.Left, KeyState.Stay), (InputKey.Right, KeyState.Stay), (InputKey.Up, KeyState.Stay), (InputKey.Down, KeyState.Stay)) };
        Assert.Equal(Direction.Left, both.GetXdir());
        Assert.Equal(Direction.Up, both.GetYdir());
        Assert.False(new InputData { data = Raw((InputKey.A, KeyState.OnRelease)) }.HasBindAB());
    }

    [Fact]
    public void GamepadAxisReleaseNamesTheDirectionThatWasHeld()
    {
        Play.Start(gamepad: true);
        var keys = Object.FindObjectsOfType<PlayerInputKeys>().Single();
        // An x axis of -1 reads as Left and a y axis of 1 as Up.
        Input.Feed(new KeyCode[0], new Dictionary<string, float> { { "Joy_1_x", -1 }, { "Joy_1_y", 1 } });
        var held = keys.Detect();
        Assert.True(held.IsPress(InputKey.Left, InputKey.Up));
        // Feeding no axes must release the directions that were held, not report the opposite
        // Down.
        Input.Feed(new KeyCode[0]);
        var released = keys.Detect();
        Assert.True(released.IsRelease(InputKey.Left, InputKey.Up));
        Assert.False(released.Contains(InputKey.Down));
    }

    [Fact]
    public void SkillSequenceCountsDownAndStartsAgain()
    {
        Engine.Reset();
        var skill = new GameObject("Skill").AddComponent<Skill>();
        skill.inputs = new[] { Frame(InputKey.Down), Frame(InputKey.Right) };
        // Two frames, Down then Right, with a window of three counts.
        skill.inputTime = 3;
        skill.Clear();
        // The first step is not the last, so it returns false and the next expected frame is
        // Right; the second step completes it.
        Assert.False(skill.Progress());
        Assert.Equal(InputKey.Right, skill.GetFrame().inputs[0].type);
        Assert.True(skill.Progress());
        skill.Clear();
        skill.Progress();
        // Two counts stay inside the window; the third runs it out and the sequence starts again
        // at Down.
        skill.Count();
        skill.Count();
        Assert.Equal(InputKey.Right, skill.GetFrame().inputs[0].type);
        skill.Count();
        Assert.Equal(InputKey.Down, skill.GetFrame().inputs[0].type);
    }

    [Fact]
    public void SkillNeedsThePlayersLevelAndNoWeapon()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // At the starting level the skill is refused; level 1 with a weapon is still refused, and
        // only without one does it work.
        Assert.False(s.player.UseSkill(0));
        s.playerData.level = 1;
        s.player.isHoldingWeapon = true;
        Assert.False(s.player.UseSkill(0));
        s.player.isHoldingWeapon = false;
        Assert.True(s.player.UseSkill(0));
    }

    [Fact]
    public void ExpLevelsUpToZeroAndStopsAtTheTopLevel()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        s.playerData.level = 1;
        // From level 1, 23 EXP lifts the player to level 2 with EXP at 0, so the excess is not
        // carried.
        s.playerData.EXP = 23;
        Assert.Equal(2, s.playerData.level);
        Assert.Equal(0, s.playerData.EXP);
        // At the top level added EXP stays 0, the label shows dashes and three icons are lit.
        s.playerData.EXP = 5;
        Assert.Equal(0, s.playerData.EXP);
        Assert.Equal("EXP ---/---", s.exp.text);
        Assert.Equal(3, s.levelIcons.Count(i => i.sprite == s.levelOn));
    }

    [Fact]
    public void EmptyingASideEndsTheScreenAndKeepsItsLastMember()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var first = Play.Enemy(2, -1.5f);
        var second = Play.Enemy(3, -1.5f);
        Play.Keys("1");
        // With one enemy left to generate, the screen must not end when the side empties.
        s.enemyGenerator.count = 1;
        CharacterManager.inst.RemoveMember(first);
        CharacterManager.inst.RemoveMember(second);
        Play.Keys("30");
        // The first removed is destroyed; the last member stays, yet the gang list is empty.
        Assert.False(first);
        Assert.True(second);
        Assert.Equal(PanelType.Stage, UiController.inst.current);
        Assert.Empty(CharacterManager.inst.GetGang(Gang.MadGear));

        // Removing the player ends the game, and after 100 more lines the Continue music plays.
        CharacterManager.inst.RemoveMember(s.player);
        Play.Keys("30");
        Assert.Equal(PanelType.GameOver, UiController.inst.current);
        Play.Keys("100");
        Assert.Equal("Continue", Bgm.inst.aus.clip.name);
    }

    [Fact]
    public void HitsInTheAirBlowLowHitsAddUpAndFallenOnesAreSpared()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1.4f, -1.5f);
        Play.Keys("1");
        var punch = enemy.GetAttack(AttackType.Punch);
        var low = enemy.GetAttack(AttackType.Combo);
        // A low hit plays Damaged01, a second keeps the Damaged state, and a punch sends the
        // player into Blow.
        s.player.OnHit(low);
        Assert.Equal(CharacterAnimType.Damaged01, s.player.GetComponent<CharacterAnim>().currentAnim);
        s.player.OnHit(low);
        Assert.Equal(State.Damaged, s.player.state);
        s.player.OnHit(punch);
        Assert.Equal(State.Blow, s.player.state);
        int hp = s.player.hp;
        // A punch while blown back does no damage.
        s.player.OnHit(punch);
        Assert.Equal(hp, s.player.hp);
        Play.Keys("150\n1 K\n3");
        // After the script runs on, a punch again gives Blow.
        s.player.OnHit(punch);
        Assert.Equal(State.Blow, s.player.state);
        Play.Keys("150");
        // With 3 hp the rolling attack is refused.
        s.player.hp = 3;
        Assert.False(s.player.RollingAttack());
    }

    [Fact]
    public void AiTargetsByPrincipleAndPicksSkillsByRange()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var ai = Play.Enemy(2, -1.5f).GetComponent<AiController>();
        // The AI's own skill is the child object of its transform; a clone with a 30-damage
        // projectile is added beside it as a second skill.
        var fireball = Object.FindObjectsOfType<Skill>().Single(k => k.transform.parent == ai.transform);
        var stronger = fireball.gameObject.AddComponent<Skill>();
        stronger.closeDescForAi = fireball.closeDescForAi;
        stronger.typeDescForAi = fireball.typeDescForAi;
        stronger.proj = Object.Instantiate(fireball.proj);
        Scene.Set(stronger.proj, "damage", 30);
        var near = Play.Enemy(1, -1.5f);
        var far = Play.Enemy(-3, -1.5f);
        Play.Keys("1");
        // The near enemy gets low hp and is listed after the far one, so Nearest and LowLife
        // cannot pass by taking the first entry.
        near.hp = 5;
        var list = new List<AvatarController> { far, near };
        Assert.Same(near, Call(ai, "GetTarget", BehaviorPrinciple.Nearest, list));
        Assert.Same(far, Call(ai, "GetTarget", BehaviorPrinciple.Furthest, list));
        Assert.Same(near, Call(ai, "GetTarget", BehaviorPrinciple.LowLife, list));
        Assert.Same(far, Call(ai, "GetTarget", BehaviorPrinciple.HighLife, list));
        Assert.Null(Call(ai, "GetTarget", BehaviorPrinciple.Nearest, new List<AvatarController>()));
        // At Far range with MoreDamage, index 1 is chosen, the stronger clone added second.
        Assert.Equal(1, Call(ai, "SelectSkill", CloseLevel.Far, BehaviorPrinciple.MoreDamage, BehaviorType.Attack));
        // Punch range and the Move type both yield -1, no skill.
        Assert.Equal(-1, Call(ai, "SelectSkill", CloseLevel.Punch, BehaviorPrinciple.Random, BehaviorType.Attack));
        Assert.Equal(-1, Call(ai, "SelectSkill", CloseLevel.Far, BehaviorPrinciple.Random, BehaviorType.Move));
        // Searching on its own picks the player as target.
        Call(ai, "SearchTarget");
        Assert.Same(s.player, ai.target);
    }

    [Fact]
    public void ItemManagerLooksUpByTypeAndWeapon()
    {
        var s = Play.Start();
        // WeaponType.None finds no weapon, and for a cake the weapon argument is ignored.
        Assert.Null(ItemManager.inst.GetItem(ItemType.Weapon, WeaponType.None));
        Assert.Equal(WeaponType.Shuriken, ItemManager.inst.GetItem(ItemType.Weapon, WeaponType.Shuriken).weapon);
        Assert.Equal(ItemType.Cake, ItemManager.inst.GetItem(ItemType.Cake, WeaponType.Hammer).type);
    }

    [Fact]
    public void BrokenBarrelDropsOneItemAndItsDebrisFlies()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var barrel = Object.Instantiate(s.barrelPrefab, new Vector3(-1, -1.5f, 0), Quaternion.identity);
        // Speed 0 keeps the barrel where the hit lands.
        barrel.speed = 0;
        Play.Keys("1");
        int items = Object.FindObjectsOfType<Item>().Length;
        Play.Keys("1 J\n12");
        // Once broken, the collider and sprite are off and exactly one item has appeared.
        Assert.False(barrel.cld.enabled);
        Assert.False(barrel.GetComponent<SpriteRenderer>().enabled);
        Assert.Equal(items + 1, Object.FindObjectsOfType<Item>().Length);
        var debris = Object.FindObjectsOfType<DebrisVfx>().Single();
        // The debris has no parent, so it is not destroyed along with the barrel.
        Assert.Null(debris.transform.parent);
        // A second hit on the broken barrel drops nothing more.
        Play.Keys("1 J\n12");
        Assert.Equal(items + 1, Object.FindObjectsOfType<Item>().Length);
        Play.Keys("150");
        // Unity's overloaded bool is false once the barrel is destroyed.
        Assert.False(barrel);
    }

    [Fact]
    public void PauseHoldsTheMusicUntilItResumes()
    {
        Play.Start();
        // The script pauses, waits, then resumes; the start clip must still be playing, since the
        // pause held it.
        Play.Keys(Play.Stage + "1 B\n200\n1 B\n50");
        Assert.Equal("Stage01Start", Bgm.inst.aus.clip.name);
        Play.Keys("50");
        Assert.Equal("Stage01Loop", Bgm.inst.aus.clip.name);
    }
}
