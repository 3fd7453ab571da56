/*
 * Declares the game's shared enumerations in the global namespace, covering areas, attacks, AI
 * behavior, music, platforms, animation, sound, input, saves, panels, character states and
 * weapons. They hold no logic. What matters is each member's name and integer value: some values
 * are pinned explicitly, and the rest count up from the member before.
 */
using System;

public enum Area {
    None,
    Slum, // 贫民窟
    Park, //公园
}

public enum AttackType {
    Punch,
    Combo,
    Final,
    JumpKick,
    JumpKnee,
    Rolling,
    Catch,
    CatchFinal,
    Throw,
    ThrowHit,
    Crash,
    CrashHit,
    Weapon,
    ThrowWeapon,
    Born
}

public enum Behavior {
    None,
    Consider,
    WalkToPunch
}

public enum BehaviorPrinciple {
    Random,
    MoreDamage,
    LessDamage,
    Nearest,
    Furthest,
    LowLife,
    HighLife
}

public enum BehaviorType {
    Attack,
    Move,
    Doge,
    Defend,
    AntiAir,
    Counter,
    Cure,
}

public enum BgmType {
    /// <summary>
    /// None sits at -1, so the tracks run from Stage01Start at 0 to Thanks at 21 in declaration
    /// order, and inserting a member shifts every later value.
    /// </summary>
    None = -1,
    Stage01Start,
    Stage01Loop,
    Stage02,
    Stage03Start,
    Stage03Loop,
    Stage04Start,
    Stage04Loop,
    Stage05Start,
    Stage05Loop,
    BossStart,
    BossLoop,
    FinalBossStart,
    FinalBossLoop,
    Intro,
    Final,
    Bonus,
    Continue,
    GameOver,
    Title,
    SelectCharacter,
    StageClear,
    Thanks,
}

public enum Channel {
    None = 0, 
    Steam = 1,
    Google = 2, 
    Appstore = 3,
    Huawei = 4
}

public enum CharacterAnimType {
    Idle,
    Walk,
    Jump,
    JumpKick,
    JumpKnee,
    Drop,
    FlipForward,
    FlipBackward,
    Damaged01,
    Damaged02,
    OnThrow,
    Blow,
    Fall,
    Bounce,
    Lie,
    Squat,
    Attack01Pre,
    Attack02Pre,
    Attack03Pre,
    Attack01Recover,
    Attack02Recover,
    Attack03Recover,
    Attack01,
    Attack02,
    Attack03,
    Attack04,
    Attack05,
    Catch,
    CatchWalk,
    CatchJump,
    CatchDrop,
    CatchKnee,
    Throw,
    CatchCrash, 
    RollingAttack,
    WeaponIdle,
    WeaponWalk,
    WeaponAttackPre,
    WeaponAttack,
    WeaponAttackRecover,
    WeaponThrow,
    Defend,
    Rest01,
    Rest02,
}

public enum CharacterSfxType {
    None = -1,
    Jump,
    Land,
    Attack,
    FinalAttack,
    RollingAttack,
    SpecialAttack,
    SpecialAttack2,
    WeaponAttack,
    CatchThrow,
    Damaged,
    BloodyDamaged,
    Blowed,
    FallDown,
    Eat,
    Pick,
}

public enum CharacterType {
    /// <summary>
    /// With None at -1, Iron is 0 and Hagger is 17.
    /// </summary>
    None = -1, Iron, Gale, Serge, Andore, Poison, Tequila, HollyWood, Wang, Damnd, Sodom, Abigail, Edi, Rolento, Belger, Jessica, Cody, Guy, Hagger
}

public enum CloseLevel {
    Catch,
    Punch,
    Medium,
    Far,
    OutRange
}

public enum ComboLevel {
    None,
    First,
    Second,
    Third,
    Final,
}

/// <summary>
/// Declared in the global namespace, so an unqualified Console in global-namespace code names this
/// enum rather than System.Console, even with using System in scope.
/// </summary>
public enum Console {
    None,
    Mobile,
    Web,
    TV,
    PC
}

public enum Direction {
    None,
    Up,
    Down,
    Left,
    Right,
}

public enum ExtendedDirection {
    /// <summary>
    /// The diagonals start at 5, just past Direction.Right (4), so nonzero values of the two enums
    /// never coincide.
    /// </summary>
    None = 0,
    UpLeft = 5,
    UpRight = 6,
    DownLeft = 7,
    DownRight = 8,
}

public enum GameSaveType {
    Console,
    Version,
    Channel,
    GameMode,
    Language,
    Played,
    SelectedPlayer,
    SelectedBattlefield,
    SelectedChapter,
    SelectedLevel,
    SelectedController,
    SelectedInputDevice,
    SelectedCharacter,
    SelectedSkin,
    SelectedPalette,
    BattleData,
    SoundVolume,
    BgmVolume
}

public enum GameVersion {
    None, Formal, Debug, Free, Factory
}

public enum Gang {
    None, Justice, MadGear, MetroCity
}

public enum InputAxisType {
    Horizontal,
    Vertical,
}

public enum InputBtn {
    None = 0,
    /// <summary>
    /// These are pinned to 10 and 11, while InputKey gives A and B the values 5 and 6, so the
    /// numbers differ between the two enums.
    /// </summary>
    A = 10,
    B = 11,
}

public enum InputDevice {
    None = -1,
    KeyBoard,
    JoyStick,
    VirtualButtons,
}

public enum InputKey {
    None = 0,
    Up = 1,
    Down = 2,
    Left = 3,
    Right = 4,
    A = 5,
    B = 6,
    /// <summary>
    /// Unnumbered members continue from B = 6, giving TurboA 7, TurboB 8, Select 9 and Start 10.
    /// </summary>
    TurboA,
    TurboB,
    Select,
    Start
}

public enum ItemType {
    Soda, Coin, Cake, Apple, Meat, Heart,  Bag, Robot, Weapon
}

public enum KeyState {
    None, OnPress, Stay, OnRelease
}

public enum Language {
    Auto, English, Chinese
}

public enum PanelType {
    Logo,
    Intro,
    Title,
    SelectPlayer,
    Map,
    Stage,
    Continue,
    GameOver,
    Ending,
    Credits,
    Thanks
}

public enum PlayerConsole {
    P1, P2, P3, P4
}

/// <summary>
/// Projectile turns Die into its name by string concatenation and plays it as an Animator state, so
/// member names must match state names.
/// </summary>
public enum ProjectileAnim {
    Normal,
    Die,
}

public enum State {
    Idle,
    Walk,
    /// <summary>
    /// Values 2 to 9 are skipped, and every later state has a fixed number, so reordering these
    /// lines leaves their values unchanged.
    /// </summary>
    Jump = 10,
    Jump_Flip = 11,
    Jump_Attack = 12,
    Drop = 13,
    Land = 14,
    Damaged = 15,
    OnThrow = 16,
    Blow = 17,
    Fall = 18,
    Lie = 19,
    Squat = 20,
    AttackPre = 21,
    Attack = 22,
    AttackRecover = 23,
    ComboRecover = 24,
    FinalAttack = 25,
    FinalAttackRecover = 26, 
    Catch = 27, 
    Catch_Attack = 28,
    Throw = 29,
    OnGrabbed = 30,
    RollingAttack = 31,
    Rolling_Move = 32, 
    SpecialSkill = 33,
    Defend = 34,
    Rest = 35,
    Dead = 36,
    Hidden = 37
}

public enum Strategy {
    None,Trace,Normal,Sneak
}

public enum UnlockType {
    UnlockedCharacter,
    UnlockedSkin,
    UnlockedMode
}

public enum WeaponType {
    /// <summary>
    /// Projectile compares its shooter's useWeapon with None before spawning a weapon item.
    /// </summary>
    None = -1,
    Dagger,
    Shuriken,
    Hammer
}
