/*
 * Plays the example game frame by frame and checks one behaviour per test. Each test starts a
 * fresh run with Play.Start, Program.Start or Engine.Reset, then feeds input with Play.Keys. Each
 * script line there reads as a frame count followed by the keys or axis values held for those
 * frames. Results are read from the scene object the start call returns, from static instances
 * such as SaveManager, Bgm.inst, UiController.inst and GameController.inst, and from the text log
 * in Play.output. Several tests also place an enemy with Play.Enemy, set fields on the scene
 * directly, or use reflection to reach non-public members.
 */
using System.Linq;
using System.Reflection;
using DG.Tweening;
using UnityEngine;
using Xunit;

/// <summary>One test a job of ../shared/JOBS.md, played through the example's scene.</summary>
public class JobTests
{
    [Fact]
    public void Job01BootSavesTheSettingsAndCountsAPlay()
    {
        // Play.Start boots the game, and these asserts check what boot leaves in SaveManager and
        // Application. The volume of 0.8 read here differs from the 1 that ClearSaveData restores
        // in Job22, so boot sets it rather than leaving the cleared default.
        var s = Play.Start();
        Assert.Equal((int)GameVersion.Formal, SaveManager.GameVersion);
        Assert.Equal((int)Console.PC, SaveManager.GameConsole);
        Assert.Equal((int)Language.English, SaveManager.GameLanguage);
        Assert.Equal(500, SaveManager.BattleData.characters[1].hp);
        Assert.Equal(1, SaveManager.Played);
        Assert.Equal(50, Application.targetFrameRate);
        Assert.Equal(0.8f, SaveManager.BgmVolume);
    }

    [Fact]
    public void Job02TitleMusicSoundTextThenFullTitle()
    {
        var s = Play.Start();
        Play.Keys("1");
        // One frame in, the title clip plays without looping, and the sound effect plays alongside
        // it. Only the text part of the title shows until five more frames have passed.
        Assert.Equal("Title", Bgm.inst.aus.clip.name);
        Assert.False(Bgm.inst.aus.loop);
        Assert.True(Sfx.inst.aus.isPlaying);
        Assert.True(s.titleText.activeSelf);
        Assert.False(s.titleFull.activeSelf);
        Play.Keys("5");
        Assert.False(s.titleText.activeSelf);
        Assert.True(s.titleFull.activeSelf);
    }

    [Fact]
    public void Job03StartFadesToTheStageWithItsMusicAndHud()
    {
        var s = Play.Start();
        // B is held for two frames and then released for five. The stage panel is current by then,
        // but the player object stays inactive until the next 20 frames have run.
        Play.Keys("2 B\n5");
        Assert.Equal(PanelType.Stage, UiController.inst.current);
        Assert.False(s.player.gameObject.activeInHierarchy);
        Play.Keys("20");
        Assert.True(s.player.gameObject.activeInHierarchy);
        Assert.Equal("Stage01Start", Bgm.inst.aus.clip.name);
        Assert.Equal("RD 1", s.round.text);
        Assert.Equal("PL X2", s.life.text);
        Assert.Equal("EXP 000/010", s.exp.text);
        Assert.Equal(1f, s.hpBar.fillAmount);
        Assert.Equal(1, s.levelIcons.Count(i => i.sprite == s.levelOn));
        Play.Keys("100");
        Assert.Equal("Stage01Loop", Bgm.inst.aus.clip.name);
        Assert.True(Bgm.inst.aus.loop);
    }

    [Fact]
    public void Job03TheEndOfTheTitleMusicStartsTheGameToo()
    {
        Play.Start();
        // The title stays up after 149 frames and switches to the stage two frames later, with no
        // key pressed. The end of the title clip is what triggers the start.
        Play.Keys("149");
        Assert.Equal(PanelType.Title, UiController.inst.current);
        Play.Keys("2");
        Assert.Equal(PanelType.Stage, UiController.inst.current);
    }

    [Fact]
    public void Job04WalkMovesInsideTheRoadAndScreenAndTurns()
    {
        var s = Play.Start();
        // Play.Stage is prepended to reach the stage before the walk keys run. The player starts
        // at x = -2, the position Job13 asserts while paused. Twenty frames of D bring it to -1,
        // so walking covers 0.05 per frame.
        Play.Keys(Play.Stage + "20 D");
        Assert.Equal(State.Walk, s.player.state);
        Assert.Equal(-1f, s.player.transform.position.x, 2);
        Assert.True(s.player.IsFaceRight());
        // Sixty frames of W would carry the player past y = -0.5 from -1.5. Two hundred frames of
        // A would carry it far past x = -3.5. Both asserts therefore show the position being
        // clamped, by the road and by the screen edge.
        Play.Keys("60 W\n200 A");
        Assert.Equal(-0.5f, s.player.transform.position.y, 1);
        Assert.Equal(-3.5f, s.player.transform.position.x, 1);
        Assert.False(s.player.IsFaceRight());
        Play.Keys("1");
        Assert.Equal(State.Idle, s.player.state);
    }

    [Fact]
    public void Job05JumpKneeDropAndLand()
    {
        var s = Play.Start();
        // K starts a jump, and S with J in the air gives the knee attack. After landing, the
        // player is back on the ground line at y = -1.5.
        Play.Keys(Play.Stage + "1 K\n5");
        Assert.Equal(State.Jump, s.player.state);
        Assert.True(s.player.transform.position.y > -1.5f);
        Play.Keys("1 S J");
        Assert.Equal(State.Jump_Attack, s.player.state);
        Assert.Equal(CharacterAnimType.JumpKnee, s.player.GetComponent<CharacterAnim>().currentAnim);
        Play.Keys("50");
        Assert.Equal(State.Idle, s.player.state);
        Assert.Equal(-1.5f, s.player.transform.position.y, 3);
        // A flip jump with D returns the player to x = 0. K with W and D ends at x = 1, and K with
        // W and A ends back at 0. This follows the horizontal component of each jump.
        Play.Keys("1 K D\n10");
        Assert.Equal(State.Jump_Flip, s.player.state);
        Play.Keys("40");
        Assert.Equal(0f, s.player.transform.position.x, 1);
        Play.Keys("1 K W D\n60");
        Assert.Equal(1f, s.player.transform.position.x, 1);
        Play.Keys("1 K W A\n60");
        Assert.Equal(0f, s.player.transform.position.x, 1);
    }

    [Fact]
    public void Job06PunchChainEndsInTheUppercut()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // The enemy is placed 0.6 to the right of the player's start at x = -2, so four J presses
        // in a row reach it. The gaps of 11, 11, 16 and 12 frames between them keep the chain
        // going.
        var enemy = Play.Enemy(-1.4f, -1.5f);
        Play.Keys("1 J\n11\n1 J\n11\n1 J\n16\n1 J\n12");
        Assert.Contains("P1 Justice: ComboRecover", Play.output);
        Assert.Contains("P1 Justice: FinalAttack", Play.output);
        Assert.True(enemy.hp < enemy.maxHp);

        s = Play.Start();
        Play.Keys(Play.Stage);
        enemy = Play.Enemy(-1.4f, -1.5f);
        // The same chain with W held on the fourth press ends in a throw rather than the final
        // uppercut. Afterwards the player still faces right.
        Play.Keys("1 J\n11\n1 J\n11\n1 J\n16\n1 J W\n2");
        Assert.Equal(State.Throw, s.player.state);
        Assert.True(s.player.IsFaceRight());
    }

    [Fact]
    public void Job07RollingAttackCostsSixHpAndHits()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1.4f, -1.5f);
        // The player starts with 40 hp, as the reborn hp in Job17 shows. J and K together give the
        // rolling attack, which leaves 34 hp, six fewer, and knocks the enemy into Blow.
        Play.Keys("1 J K\n3");
        Assert.Equal(State.RollingAttack, s.player.state);
        Assert.Equal(34, s.player.hp);
        Assert.Equal(State.Blow, enemy.state);
    }

    [Fact]
    public void Job08GrabKneesAndThrow()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1f, -1.5f);
        // Twelve frames of D move the player 0.6 from x = -2 to -1.4, within 0.4 of the enemy at x
        // = -1. That contact alone grabs the enemy, with no attack key pressed.
        Play.Keys("12 D\n1");
        Assert.True(s.player.isCatchingOppo);
        Assert.Equal(State.OnGrabbed, enemy.state);
        int hp = enemy.hp;
        // J while holding the enemy gives a knee that takes hp and keeps the catch. J with a
        // direction then throws, putting player and enemy in their throw states.
        Play.Keys("1 J\n17");
        Assert.True(enemy.hp < hp);
        Assert.Equal(State.Catch, s.player.state);
        Play.Keys("1 J D\n2");
        Assert.Equal(State.Throw, s.player.state);
        Assert.Equal(State.OnThrow, enemy.state);
    }

    [Fact]
    public void Job09DropCrashSlamsTheHeldEnemy()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1f, -1.5f);
        // The grab from walking is kept through a jump started with K. Pressing J in the air
        // releases the enemy into Blow and puts the player in Drop, and thirty frames later the
        // player is idle again.
        Play.Keys("20 D\n1 K\n8");
        Assert.Equal(State.Jump, s.player.state);
        Assert.True(s.player.isCatchingOppo);
        int hp = enemy.hp;
        Play.Keys("1 J");
        Assert.False(s.player.isCatchingOppo);
        Assert.Equal(State.Drop, s.player.state);
        Assert.Equal(State.Blow, enemy.state);
        Assert.True(enemy.hp < hp);
        Play.Keys("30");
        Assert.Equal(State.Idle, s.player.state);
    }

    [Fact]
    public void Job10SkillSequenceFiresItsProjectileThenChainsTheFinalAttack()
    {
        var s = Play.Start();
        // Player level is raised to 1 before the stage starts, and the special skill sequence is
        // tested at that level. Its input is J, then S with D, a free frame, then D.
        s.playerData.level = 1;
        Play.Keys(Play.Stage + "1 J\n1 S D\n1\n1 D");
        Assert.Equal(State.SpecialSkill, s.player.state);
        Play.Keys("5");
        // Assert.Single checks that exactly one Fireball clone exists five frames after the skill
        // state begins.
        Assert.Single(Object.FindObjectsOfType<Projectile>(), p => p.name == "Fireball(Clone)");
        Play.Keys("1 W\n1 J\n9");
        Assert.Equal(State.FinalAttack, s.player.state);
    }

    [Fact]
    public void Job11PickUpTheDaggerSwingItAndThrowIt()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // The player is moved onto the dagger that lies under the scene object named Demo. J then
        // picks the dagger up instead of punching.
        s.player.transform.position = new Vector3(-1, -1, -1);
        Play.Keys("1 J\n15");
        Assert.True(s.player.isHoldingWeapon);
        Assert.DoesNotContain(Object.FindObjectsOfType<Item>(), i => i.weapon == WeaponType.Dagger && i.transform.parent != null && i.transform.parent.name == "Demo");
        Play.Keys("1 J\n5");
        Assert.Equal(CharacterAnimType.WeaponAttack, s.player.GetComponent<CharacterAnim>().currentAnim);
        // J with W while armed throws the weapon as a ThrowWeapon projectile. Thirty frames later
        // the player no longer holds a weapon.
        Play.Keys("30\n1 J\n1 W\n10");
        Assert.Single(Object.FindObjectsOfType<Projectile>(), p => p.name == "ThrowWeapon(Clone)");
        Play.Keys("30");
        Assert.False(s.player.isHoldingWeapon);
    }

    [Fact]
    public void Job12ItemsHealGiveExpAndLives()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // Each pickup is placed at this same point, and the player stands on it. Two frames pass
        // after each Instantiate before J is pressed, so the new item exists in the scene first.
        s.player.transform.position = new Vector3(1, -2, -2);
        Play.Keys("1 J\n15");
        // The scene's own item at this point gives 5 of the 10 experience needed. The heart then
        // adds a life, taking the count from 2 to 3. The apple heals 10, from 20 hp to 30.
        Assert.Equal("EXP 005/010", s.exp.text);
        Object.Instantiate(ItemManager.inst.GetItem(ItemType.Heart, WeaponType.None), new Vector3(1, -2, -2), Quaternion.identity);
        Play.Keys("2\n1 J\n15");
        Assert.Equal("PL X3", s.life.text);
        s.player.hp = 20;
        Object.Instantiate(ItemManager.inst.GetItem(ItemType.Apple, WeaponType.None), new Vector3(1, -2, -2), Quaternion.identity);
        Play.Keys("2\n1 J\n15");
        Assert.Equal(30, s.player.hp);
    }

    [Fact]
    public void Job13StartPausesAndResumes()
    {
        var s = Play.Start();
        // K starts a jump, and after 8 frames B pauses the game in mid-air. Time scale goes to 0,
        // the music stops, and the pause sound plays.
        Play.Keys(Play.Stage + "1 K\n8\n1 B\n1");
        Assert.True(GameController.inst.isPaused);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(Bgm.inst.aus.isPlaying);
        Assert.True(Sfx.inst.aus.isPlaying);
        float y = s.player.transform.position.y;
        // Twenty frames of D while paused leave both x and y unchanged. Input and the jump are
        // frozen together.
        Play.Keys("20 D");
        Assert.Equal(-2f, s.player.transform.position.x);
        Assert.Equal(y, s.player.transform.position.y);
        Play.Keys("1 B\n1 D");
        Assert.False(GameController.inst.isPaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Bgm.inst.aus.isPlaying);
        // The flip lands where "1 K, 9 frames, 1 D" lands with no pause: the jump's timer stood still.
        Play.Keys("60");
        Assert.Equal(-0.95f, s.player.transform.position.x, 2);
    }

    [Fact]
    public void Job14EnemyWavesSpawnCountEnemiesAtAnInterval()
    {
        // quiet: false, set only by this test, is what lets the enemy generator run. Barrels are
        // turned off so that only enemies appear, and the prefab level is set to 9 to show that
        // spawned enemies get their own level in 0 to 5.
        var s = Play.Start(quiet: false);
        s.barrelGenerator.count = 0;
        s.enemyPrefab.level = 9;
        // The field palettes is read through reflection so the first enemy's material can be
        // checked against that list.
        var palettes = (Material[])typeof(EnemyGenerator).GetField("palettes").GetValue(s.enemyGenerator);
        // After 85 frames exactly one MadGear enemy exists, at x = ±4.5, on one edge of the
        // screen.
        Play.Keys(Play.Stage + "85");
        var first = Object.FindObjectsOfType<AvatarController>().Single(a => a.gang == Gang.MadGear);
        Assert.InRange(first.maxHp, 20, 30);
        Assert.InRange(first.level, 0, 5);
        Assert.Contains(first.GetComponent<SpriteRenderer>().material, palettes);
        Assert.Equal(4.5f, System.Math.Abs(first.transform.position.x), 1);
        // No second enemy appears within the next 195 frames. By 420 frames more the third has
        // appeared and no fourth, and the generator's count has dropped to 0.
        Play.Keys("195");
        Assert.DoesNotContain("E2", Play.output);
        Play.Keys("20\n400");
        Assert.Contains("E3 MadGear", Play.output);
        Assert.DoesNotContain("E4", Play.output);
        Assert.Equal(0, s.enemyGenerator.count);
    }

    [Fact]
    public void Job15EnemyAiFindsThePlayerWalksUpAndAttacks()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // The third argument turns the enemy's AI on; the other tests leave it off. Its log lines
        // name each state it enters while it targets the player.
        var enemy = Play.Enemy(-3f, -2f, true);
        Play.Keys("100");
        Assert.Same(s.player, enemy.GetComponent<AiController>().target);
        Assert.Contains("E1 MadGear: Walk", Play.output);
        Assert.Contains("E1 MadGear: Attack", Play.output);
        Assert.Contains("E1 MadGear: ComboRecover", Play.output);
        Assert.Contains("E1 MadGear: FinalAttack", Play.output);
        Assert.True(s.player.hp < 40);

        s = Play.Start();
        Play.Keys(Play.Stage);
        enemy = Play.Enemy(-1.4f, -1.5f, true);
        Play.Keys("1");
        // Grab is called directly on the enemy with the AI running. In the next 20 frames it knees
        // the player but does not throw.
        enemy.Grab(s.player);
        Play.Keys("20");
        Assert.Contains("E1 MadGear: Catch_Attack", Play.output);
        Assert.DoesNotContain("E1 MadGear: Throw", Play.output);
    }

    [Fact]
    public void Job16HitsKnockDownKillAndGiveExpThatLevelsUp()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1.4f, -1.5f);
        // Max hp is set to 5 after spawning so that a few punches kill the enemy. Experience is
        // set to 9, one short of the 10 needed, so this kill levels the player up.
        enemy.maxHp = 5;
        Play.Keys("1");
        s.playerData.EXP = 9;
        Play.Keys("1 J\n6");
        Assert.Equal(CharacterAnimType.Damaged02, enemy.GetComponent<CharacterAnim>().currentAnim);
        // One punch leaves the enemy bar at 0.2, 1 hp of 5. Each of the punches in this chain
        // therefore takes 4 hp.
        Assert.Equal(0.2f, s.enemyHpBar.fillAmount, 2);
        Play.Keys("6\n1 J\n80");
        Assert.Equal(State.Dead, enemy.state);
        // The level-up lifts max hp from 40 to 50 and lights a second level icon. It also resets
        // experience toward a cap of 20, up from 10.
        Assert.Equal(1, s.playerData.level);
        Assert.Equal(1, s.player.level);
        Assert.Equal(50, s.player.maxHp);
        Assert.Equal(2, s.levelIcons.Count(i => i.sprite == s.levelOn));
        Assert.Equal("EXP 000/020", s.exp.text);
        Assert.Contains("E1 MadGear: Blow", Play.output);
        Assert.Contains("E1 MadGear: Fall", Play.output);
    }

    [Fact]
    public void Job17PlayerIsRebornWithLivesLeftElseGameOverLeadsToTheTitle()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1.4f, -1.5f);
        Play.Keys("1");
        // The enemy is turned toward the player, and its punch is started by hand with the AI off.
        // The player's hp of 2 makes that single hit fatal.
        enemy.Face(true);
        s.player.hp = 2;
        enemy.AttackPre(AttackType.Punch);
        Play.Keys("70");
        Assert.Equal(State.Dead, s.player.state);
        Play.Keys("40");
        // About forty frames after death the animator runs at half speed. The later asserts show
        // the player reborn at full hp with a life spent, colliders off and the flash on.
        // Knockback from the reborn player puts the enemy into Blow. After 150 frames more the
        // colliders and flash are back to normal.
        Assert.Equal(0.5f, s.player.GetComponent<Animator>().speed);
        Play.Keys("130");
        Assert.Equal(1, s.playerData.life);
        Assert.Equal("PL X1", s.life.text);
        Assert.Equal(40, s.player.hp);
        Assert.False(s.player.cld.enabled);
        Assert.NotEqual(0f, s.player.GetComponent<SpriteRenderer>().material.GetFloat("_FlashAmount"));
        Assert.Equal(State.Blow, enemy.state);
        Play.Keys("150");
        Assert.True(s.player.cld.enabled);
        Assert.Equal(0f, s.player.GetComponent<SpriteRenderer>().material.GetFloat("_FlashAmount"));

        // Scene.Set writes the player's fx field by name; here it is set to null. The same fatal
        // punch is then repeated with one life left, and it spends the last life while the
        // colliders end up enabled.
        Scene.Set(s.player, "fx", null);
        s.player.hp = 2;
        enemy.transform.position = s.player.transform.position + new Vector3(0.6f, 0, 0);
        enemy.AttackPre(AttackType.Punch);
        Play.Keys("390");
        Assert.Equal(0, s.playerData.life);
        Assert.True(s.player.cld.enabled);

        // With no lives left, the third death leads to the GameOver panel and its music. Two
        // hundred frames later there is a new scene and the title is showing.
        s.playerData.life = 0;
        s.player.hp = 2;
        enemy.transform.position = s.player.transform.position + new Vector3(0.6f, 0, 0);
        enemy.AttackPre(AttackType.Punch);
        Play.Keys("300");
        Assert.Equal(PanelType.GameOver, UiController.inst.current);
        Assert.Equal("Continue", Bgm.inst.aus.clip.name);
        Play.Keys("200");
        Assert.NotSame(s, Scene.Current);
        Assert.Equal(PanelType.Title, UiController.inst.current);
    }

    [Fact]
    public void Job18StageClearShowsTheThanksPanel()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        var enemy = Play.Enemy(-1.4f, -1.5f);
        // With max hp 1, the single punch kills the only enemy. That clears the stage, and 260
        // frames later the Thanks panel is up with its music.
        enemy.maxHp = 1;
        Play.Keys("1\n1 J\n260");
        Assert.Equal(PanelType.Thanks, UiController.inst.current);
        Assert.Equal("StageClear", Bgm.inst.aus.clip.name);
        float x = s.robot.transform.localPosition.x;
        Play.Keys("30");
        // The robot's local x changes over 30 frames, so the Thanks panel animates it.
        Assert.NotEqual(x, s.robot.transform.localPosition.x);
    }

    [Fact]
    public void Job19BarrelsRollInWithASoundAndHurtWhomTheyTouch()
    {
        var s = Play.Start();
        // The generator is set to one barrel with a 0.1 delay, and ten frames later exactly one
        // Barrier exists. The player is then placed on the barrel's row; the same y goes into the
        // z coordinate, which these tests do throughout.
        s.barrelGenerator.count = 1;
        s.barrelGenerator.delay = 0.1f;
        Play.Keys(Play.Stage + "10");
        var barrel = Object.FindObjectsOfType<Barrier>().Single();
        s.player.transform.position = new Vector3(2, barrel.transform.position.y, barrel.transform.position.y);
        Play.Keys("60");
        Assert.True(barrel.GetComponent<AudioSource>().isPlaying);
        Play.Keys("40");
        Assert.True(s.player.hp < 40);
    }

    [Fact]
    public void Job20ABlockedProjectileDropsItsShootersWeapon()
    {
        var s = Play.Start();
        s.playerData.level = 1;
        Play.Keys(Play.Stage);
        // The enemy is armed by setting isHoldingWeapon by hand, then throws toward the player.
        // The player's fireball sequence from Job10 meets the weapon in flight.
        var enemy = Play.Enemy(2f, -1.5f);
        Play.Keys("1");
        enemy.Face(true);
        enemy.isHoldingWeapon = true;
        enemy.ThrowWeapon();
        Play.Keys("1 J\n1 S D\n1\n1 D\n2");
        var thrown = Object.FindObjectsOfType<Projectile>().Single(p => p.shooter == enemy && p.transform.parent == null);
        // blockedVfx is private and is read through reflection while the projectile is still
        // alive. The later check uses == null rather than Assert.Null, because Unity's overloaded
        // equality reports a destroyed object as null while the reference itself is not null.
        var blocked = (SpriteRenderer)typeof(Projectile).GetField("blockedVfx", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(thrown);
        Play.Keys("58");
        // After the block the thrown weapon lies on the ground as a Shuriken item. The scene's
        // dagger is still there as the only Dagger.
        Assert.Single(Object.FindObjectsOfType<Item>(), i => i.weapon == WeaponType.Shuriken);
        Assert.Single(Object.FindObjectsOfType<Item>(), i => i.weapon == WeaponType.Dagger);
        Assert.True(blocked == null);
    }

    [Fact]
    public void Job21PaletteScrollsTheFloor()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        float y = s.floor.GetTextureOffset("_Palette").y;
        Play.Keys("10");
        // The palette offset rises by 0.01 each frame, 0.1 over ten frames.
        Assert.Equal(y + 0.1f, s.floor.GetTextureOffset("_Palette").y, 3);
    }

    [Fact]
    public void Job22SaveManagerKeepsEverySettingBattleDataAndUnlocks()
    {
        Play.Start();
        var properties = typeof(SaveManager).GetProperties().Where(p => p.PropertyType == typeof(int) || p.PropertyType == typeof(float)).ToList();
        // Each int or float property gets a different value, i + 10, and all of them are read
        // back. Any two properties sharing a stored key would make one of the readbacks fail.
        for (int i = 0; i < properties.Count; i++) properties[i].SetValue(null, System.Convert.ChangeType(i + 10, properties[i].PropertyType));
        for (int i = 0; i < properties.Count; i++) Assert.Equal(System.Convert.ChangeType(i + 10, properties[i].PropertyType), properties[i].GetValue(null));
        var battle = SaveManager.BattleData;
        battle.currentRound = 3;
        battle.characters[1].hp = 7;
        SaveManager.BattleData = battle;
        Assert.Equal(3, SaveManager.BattleData.currentRound);
        Assert.Equal(7, SaveManager.BattleData.characters[1].hp);
        // An unlock is keyed by both type and index. Index 4 of UnlockedSkin does not unlock index
        // 5 or UnlockedMode index 4, and ClearSaveData removes it.
        SaveManager.Unlock(UnlockType.UnlockedSkin, 4);
        Assert.True(SaveManager.IsUnlocked(UnlockType.UnlockedSkin, 4));
        Assert.False(SaveManager.IsUnlocked(UnlockType.UnlockedSkin, 5));
        Assert.False(SaveManager.IsUnlocked(UnlockType.UnlockedMode, 4));
        SaveManager.ClearSaveData();
        Assert.False(SaveManager.IsUnlocked(UnlockType.UnlockedSkin, 4));
        Assert.Equal(1f, SaveManager.BgmVolume);
        Assert.Equal(0, SaveManager.Played);
    }

    [Fact]
    public void Job23GamepadPresetAndSticksMoveTheFighter()
    {
        // With the gamepad preset, button A maps to Joystick1Button0 and the x axis to Joy_1_x.
        // Joystick1Button10 held for two frames leaves the title, and after 25 frames the stick
        // walks the player.
        var s = Play.Start(gamepad: true);
        var keys = Object.FindObjectsOfType<PlayerInputKeys>().Single().keys;
        Assert.Equal(KeyCode.Joystick1Button0, keys.a);
        Assert.Equal("Joy_1_x", keys.axisX);
        Play.Keys("2 Joystick1Button10\n25\n20 Joy_1_x=1");
        Assert.Equal(-1f, s.player.transform.position.x, 2);
        Assert.True(s.player.IsFaceRight());
        // Ten frames of full y move the player 0.375, from -1.5 to -1.125. That is 0.0375 per
        // frame against 0.05 on x, so ten frames diagonally left and down bring both coordinates
        // to -1.5. The stick angle reads -45 for that diagonal, and the second pad's state is
        // unaffected.
        Play.Keys("1\n10 Joy_1_y=1");
        Assert.Equal(-1.125f, s.player.transform.position.y, 2);
        Play.Keys("1\n10 Joy_1_x=-1 Joy_1_y=-1");
        Assert.Equal(-1.5f, s.player.transform.position.x, 2);
        Assert.Equal(-1.5f, s.player.transform.position.y, 2);
        Assert.False(s.player.IsFaceRight());
        Assert.True(Joystick1Config.Left && Joystick1Config.Down && !Joystick1Config.Up);
        Assert.Equal(-45f, Joystick1Config.StickLAngle, 1);
        Assert.False(Joystick2Config.Left);
    }

    [Fact]
    public void Job24OnScreenButtonsTintHoldAndReleaseForOneFrame()
    {
        // The test builds an input manager by hand with a single image as its only virtual button,
        // outside any scene. OnEnter tints the button blue and holds it. OnExit restores the red
        // channel and reports a release, and that release lasts for the current frame only.
        Engine.Reset();
        var manager = new GameObject("Buttons").AddComponent<InputManager>();
        var button = new GameObject("A").AddComponent<UnityEngine.UI.Image>();
        manager.virtualBtns = new[] { button };
        manager.btns = new GameObject("Set");
        manager.OnEnter(button);
        Assert.True(manager.OnHold(0));
        Assert.Equal(1f, button.color.b);
        Assert.Equal(0f, button.color.r);
        manager.OnExit(button);
        Assert.False(manager.OnHold(0));
        Assert.True(manager.OnRelease(0));
        Assert.Equal(1f, button.color.r);
        Engine.Step();
        Assert.False(manager.OnRelease(0));
        manager.ToggleBtns(false);
        Assert.False(manager.btns.activeSelf);
    }

    [Fact]
    public void Job25TweenSamplesMoveTheirCubes()
    {
        // The second argument false starts a named sample scene rather than the game. The
        // positions asserted after 51 frames and after 50 more are where the sample's tweens have
        // moved the cubes by then.
        Program.Start("basics", false);
        var s = Scene.Current;
        Play.Keys("51");
        Assert.Equal(-3f, s.cubeA.position.x, 3);
        Assert.Equal(2f, s.cubeB.position.y, 3);
        Play.Keys("50");
        Assert.Equal(-1f, s.cubeA.position.x, 3);
        Assert.Equal(0f, s.cubeB.position.y, 3);

        Program.Start("sequences", false);
        s = Scene.Current;
        // After 101 frames the sequence has cube A at x = 3, y = 2, turned 135 degrees and
        // squashed to a 0.2 y scale. Three hundred frames later it is back at x = -1 with a y
        // scale of 1.
        Play.Keys("101");
        Assert.Equal(3f, s.cubeA.position.x, 3);
        Assert.Equal(2f, s.cubeA.position.y, 3);
        Assert.Equal(135f, s.cubeA.eulerAngles.y, 3);
        Assert.Equal(0.2f, s.cubeA.localScale.y, 3);
        Play.Keys("300");
        Assert.Equal(-1f, s.cubeA.position.x, 3);
        Assert.Equal(1f, s.cubeA.localScale.y, 3);
    }

    [Fact]
    public void Job26RoadGizmoDrawsInRed()
    {
        Engine.Reset();
        // Engine.Send invokes the named method on the component, so the gizmo method runs without
        // the editor. The gizmo colour it leaves is checked to be red.
        Engine.Send(new GameObject("Road").AddComponent<Road>(), "OnDrawGizmosSelected", null);
        Assert.Equal(1f, Gizmos.color.r);
        Assert.Equal(0f, Gizmos.color.g);
    }

    [Fact]
    public void Job27GetCharacterFollowsTheListOrder()
    {
        var s = Play.Start();
        Play.Keys(Play.Stage);
        // The character list is read in order: Iron gives the player and Gale gives the enemy
        // prefab. Serge, which has no entry, returns null.
        Assert.Same(s.player, CharacterManager.inst.GetCharacter(CharacterType.Iron));
        Assert.Same(s.enemyPrefab, CharacterManager.inst.GetCharacter(CharacterType.Gale));
        Assert.Null(CharacterManager.inst.GetCharacter(CharacterType.Serge));
    }
}
