/*
 * Drives one fighter character: walking on a road with depth, a punch, combo and heavy attack
 * chain, jumps and flips, grabs and throws, weapon pickup and loss, special skills, taking hits,
 * knockdown, death and respawn. Most timed actions are DOTween tweens measured in fixed steps
 * (count × Time.fixedDeltaTime). Each is tagged with the id State + instance id so Cancel can kill
 * it, and its OnComplete starts the next phase, e.g. AttackPre → Attack → AttackRecover → Idle or
 * Jump → Drop → Land → Idle. Two characters are linked through opponent: Grab, OnGrab, OnGrabbed,
 * Release and OnRelease, and ThrowOpponent and OnThrow, each call into the other side. Hits arrive
 * through OnTriggerEnter2D and are routed by OnHit according to the current state. Start must run
 * first, since it fills the attack and skill tables and sets hp.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// Relies on Unit for facing (Face, IsFaceRight, the OnFaced hook), the borders prepared by
/// InitBorder, gang, art, cld and IsClosedZ.
/// </summary>
public class AvatarController : Unit 
{
    // 组件引用
    [SerializeField] private WeldeLia.MaterialTween fx;
    [SerializeField] private CharacterAnim anim;
    [SerializeField] private CharacterSfx sfx;

    /// <summary>
    /// When player is set, InitLevel overwrites maxHp and hp from the player's level data. hp stays
    /// between -1 and maxHp, and any value below 0 marks a fatal hit.
    /// </summary>
    public int maxHp = 64;
    public int hp = 64; // 当前生命值

    // 行走速度(细分)
    public float walkSpeed = 2;
    
    // 生成拳打POOL
    [SerializeField] private Projectile[] attacks;
    // 必杀技
    [SerializeField] private Transform skillsNode;
    /// <summary>
    /// Filled in InitSkills from the Skill components on skillsNode, in GetComponents order. That
    /// order is the skillId used by UseSkill, GetSkill and skillDict, and index 0 takes the
    /// delayed-projectile branch in UseSkill.
    /// </summary>
    private Skill[] skills;

    // 落地武器
    [SerializeField] private SpriteRenderer droppingWeapon;

    // 攻击速度(细分)
    [SerializeField] private int attackPre = 5;
    /// <summary>
    /// Attack timings are counts of fixed steps, multiplied by Time.fixedDeltaTime when a tween is
    /// built. With a fixedDeltaTime of 0.02, attackPre 5 gives 0.1 s of windup, attackTime 6 gives
    /// 0.12 s and attackRecover 8 gives 0.16 s, so a plain punch takes 19 steps from start to
    /// finish.
    /// </summary>
    [SerializeField] private int attackTime = 6;
    [SerializeField] private int attackRecover = 8;
    [SerializeField] private int comboPre = 2;
    [SerializeField] private int comboTime = 12;
    [SerializeField] private int comboRecover = 10;
    [SerializeField] private int finalPre = 11;
    [SerializeField] private int finalTime = 21;
    [SerializeField] private int finalRecover = 24;

    // 能否跳跃
    [SerializeField] private bool canJump = false;
    // 可用技能
    [SerializeField] private bool hasKneeSkill = false;
    [SerializeField] private bool hasRollingSkill = false;
    [SerializeField] private bool hasCatchSkill = false;

    // 武器攻击速度(细分)
    [SerializeField] private int weaponAttackPre = 4;
    [SerializeField] private int weaponAttackTime = 10;
    [SerializeField] private int weaponAttackRecover = 8;
    [SerializeField] private int weaponThrowTime = 29;
    [SerializeField] private int weaponThrowDelay = 6;
    /// <summary>
    /// Rise and fall durations, in fixed steps, of the weapon sprite that DropWeapon tosses. Its
    /// sideways slide spans both phases, 38 steps by default.
    /// </summary>
    private int weaponDropUpTime = 22;
    private int weaponDropDownTime = 16;
    [SerializeField] private int blowTime = 40;
    [SerializeField] private float blowWidth = 2;
    [SerializeField] private float blowHeight = 1.5f;
    [SerializeField] private int fallTime = 15;
    [SerializeField] private int downTime = 21;
    [SerializeField] private int lieTime = 29;
    [SerializeField] private int squatTime = 10;
    [SerializeField] private int dieTime = 120;
    /// <summary>
    /// Used for the arc of a dropped weapon in DropWeapon and for the path of a thrown victim in
    /// OnThrow, where the sign of its x follows the thrower's facing.
    /// </summary>
    private Vector2 throwPos = new Vector2(-0.5f, 0.75f);
    /// <summary>
    /// Offset from the grabber where GetCatchPos pins a held opponent; x is mirrored when the
    /// grabber faces left.
    /// </summary>
    private Vector2 catchPos = new Vector2(0.7f, 0);
    [SerializeField] private Vector2 throwWeaponPos = new Vector2(0.2f, 0.5f);

    // 跳跃速度(细分)
    private float jumpHeight = 2;
    private float jumpWidth = 2;
    private int jumpTime = 19;
    private int dropTime = 19;
    private int landTime = 5;
    /// <summary>
    /// comboWait is how many fixed-time waits WaitCombo allows before a pending combo level lapses
    /// back to None. The throw and onThrow fields time the thrower's pose and the victim's
    /// two-stage flight and landing.
    /// </summary>
    private int comboWait = 30;
    private int throwTime = 24;
    private int onThrowPart1Time = 11;
    private int onThrowPart2Time = 12;
    private int onThrowFallTime = 44;

    // 旋风攻击自伤
    public const int selfRollingDamage = 6;

    // 擒拿速度(细分)
    private int catchTime = 62;
    /// <summary>
    /// catchAttackTime is the length of the knee pose in CatchAttack. damageTime is the stagger
    /// length in OnDamaged before the character returns to idle.
    /// </summary>
    [SerializeField] private int catchAttackTime = 16;
    [SerializeField] private int damageTime = 32;

    // 等效距离
    [SerializeField] private float[] closeDistances = { .5f, 1f, 2f, 3f };
    /// <summary>
    /// Maps each CloseLevel to the indexes into skills whose closeDescForAi lists it.
    /// closeDistances above must be ascending, because GetCloseLevel returns the first threshold
    /// that fits and GetCloseDistance indexes it by CloseLevel.
    /// </summary>
    private Dictionary<CloseLevel, List<int>> skillDict = new Dictionary<CloseLevel, List<int>>();

    // 能否离开屏幕
    [SerializeField] private bool canLeaveScreen = false;

    // 运行状态
    public int level = 0; // 当前等级
    public bool isHoldingWeapon = false; // 是否拿着武器
    [HideInInspector] public bool isCatchingOppo = false; // 是否在抓住对方的状态
    public bool canCatchMove = false; // 能否在抓住对方时行走
    public WeaponType useWeapon = WeaponType.None; // 使用何种武器
    public State state = State.Rest;
    /// <summary>
    /// Combo level used by the previous Attack. Attack compares against it, so a combo level that
    /// has not risen since the last swing is reset to None.
    /// </summary>
    private ComboLevel preComboLevel = ComboLevel.None;
    /// <summary>
    /// Counts consecutive low hits taken, raised in OnDamaged. Once it reaches 2, TakeDamage turns
    /// the next hit into a blow. A high hit, a block, a throw, a release, or a walk, jump or idle
    /// resets it.
    /// </summary>
    private int damageCombo = 0; // 被打技累计
    [HideInInspector] public ComboLevel comboLevel = ComboLevel.None; // 等级0:拳打/等级1:连打/等级2:重打(扫腿)
    [HideInInspector] public int usingSkillId = 0; // 使用技能ID
    [HideInInspector] public PlayerData player = null; // 从属玩家
    [HideInInspector] public Item collectableItem = null; // 碰触的道具
    /// <summary>
    /// Counts down from jumpTime on each fixed update of the rising tween in Jump. Flip reads it to
    /// tell how early in the jump the flip starts.
    /// </summary>
    private int jumpTimer = 0; // 跳起计时器
    private bool isWaitingCombo = false; // 是否在等待连打
    private AvatarController opponent = null; // 对手
    public AvatarController Opponent
    {
        get { return opponent; }
    }
    /// <summary>
    /// Last shooter that hit this character. On death its player receives exp, which OnHit
    /// overwrites with the exp of each incoming hit.
    /// </summary>
    private AvatarController killer = null; // 杀手
    /// <summary>
    /// Knee strikes delivered while holding an opponent. CatchAttack switches to the final variant
    /// once the count reaches 2, and any hit taken resets it.
    /// </summary>
    private int catchAttackCombo = 0; // 擒拿时出的拳打技累计
    // 跳跃起始坐标
    private Vector2 jumpStartPos = Vector2.zero;

    [HideInInspector] public int exp = 1; // 死亡时玩家获得经验

    /// <summary>
    /// Used as the suffix of each tween id, so two characters in the same state get distinct tags.
    /// For example, State.Jump with instance id -1234 gives "Jump-1234".
    /// </summary>
    private int Id
    {
        get
        {
            return gameObject.GetInstanceID();
        }
    }

    // Use this for initialization
    void Start()
    {
        // InitBorder runs before anything can move. InitAttacks must come before Idle because Idle
        // recycles the attack projectiles. InitLevel comes last so that hp is taken from the final
        // maxHp.
        InitBorder();

        // 放入全局管理中
        CharacterManager.inst.AddMember(this);

        InitAttacks();
        InitSkills();

        Idle();

        InitLevel();
    }

    private void InitLevel()
    {
        // player is assigned from outside before Start runs. Without it, the inspector maxHp is
        // kept and no HUD panel is refreshed.
        if (player != null)
        {
            level = player.level;
            maxHp = player.GetLevel().maxHp;
            Hud.inst.RefreshPanel(player.console);
            Hud.inst.RefreshHp(player.console);
            Hud.inst.RefreshExp(player.console);
        }
        hp = maxHp;
    }

    // 初始化拳打
    private void InitAttacks()
    {
        // Each pooled attack gets this character as shooter and gets its gang. OnTriggerEnter2D of
        // other characters checks both, so hits from the same shooter or the same gang are
        // skipped.
        foreach (Projectile proj in attacks)
        {
            proj.shooter = this;
            proj.gang = gang;
            proj.IgnoreShooter();
        }
    }

    // 初始化必杀技
    private void InitSkills()
    {
        if (skillsNode != null)
        {
            // Indexes follow GetComponents order. Each skill index is added under every CloseLevel
            // in its closeDescForAi, and the list for a level is created on first use.
            skills = skillsNode.GetComponents<Skill>();
            int index = 0;
            foreach(Skill skill in skills)
            {
                if(skill.proj != null)
                {
                    skill.proj.shooter = this;
                    skill.proj.IgnoreShooter();
                }
                foreach(CloseLevel cl in skill.closeDescForAi)
                {
                    if (!skillDict.ContainsKey(cl))
                    {
                        skillDict.Add(cl, new List<int>());
                    }
                    skillDict[cl].Add(index);
                }
                index++;
            }
        }
    }

    // 回收拳打
    private void ClearAttacks()
    {
        foreach (Projectile proj in attacks)
        {
            proj.Recycle();
        }
    }

    // 根据枚举调用拳打技
    public Projectile GetAttack(AttackType type)
    {
        // AttackType values double as indexes into attacks. An index past the end yields null, and
        // EnableAttack expects a non-null entry.
        int id = (int)type;
        if (attacks.Length > id)
        {
            return attacks[id];
        }
        return null;
    }

    // 根据枚举启用拳打
    private void EnableAttack(AttackType type)
    {
        GetAttack(type).Enable();
    }

    // 根据等效距离获得适当的攻击
    public AttackType GetCloseAttack(CloseLevel level)
    {
        // Chooses an attack for a distance band. With the defaults (jumpWidth 2, closeDistances
        // .5/1/2/3), a character that can jump gets a jump attack at Medium because 2 > 1. At Far
        // it falls back to Catch, because 2 is not greater than 2.
        switch (level)
        {
            case CloseLevel.Catch:
            case CloseLevel.Punch:
                return AttackType.Punch;
            case CloseLevel.Medium:
                if (canJump && jumpWidth > closeDistances[1])
                {
                    return hasKneeSkill ? AttackType.JumpKnee : AttackType.JumpKick;
                }
                else
                {
                    return AttackType.Catch;
                }
            case CloseLevel.Far:
                if (canJump && jumpWidth > closeDistances[2])
                {
                    return hasKneeSkill ? AttackType.JumpKnee : AttackType.JumpKick;
                }
                else
                {
                    return AttackType.Catch;
                }
            default:
                return AttackType.Catch;
        }
    }

    // 根据编号获得必杀技类型
    public Skill GetSkill(int skillId)
    {
        return skills[skillId];
    }

    // 根据等效距离获得必杀技
    public List<int> GetCloseSkill(CloseLevel level)
    {
        // Returns the shared list stored in skillDict, so callers should not modify it. A level
        // with no skills gets a new empty list.
        if (skillDict.ContainsKey(level))
        {
            return skillDict[level];
        }
        return new List<int>();
    }

    // 根据指定状态取消补间动画
    public void Cancel(State state)
    {
        // Kills every tween tagged with this state's id. Killed tweens do not run OnComplete, so
        // the chained next phase (Idle, Drop, Attack and so on) never starts, and the caller has
        // to set the next state itself.
        DOTween.Kill(state + "" + Id);
    }

    // 按照状态重置人物
    public void Idle(bool isForced = true)
    {
        // With isForced false, only a resting or walking character is reset, so that kind of call
        // cannot interrupt attacks or hit reactions. Tween callbacks use the default forced reset.
        if (!isForced && state != State.Rest && state != State.Walk)
        {
            return;
        }

        comboLevel = ComboLevel.None;
        damageCombo = 0;
        state = State.Idle;

        // The idle pose follows what the character holds: an opponent first, then a weapon, then
        // nothing.
        if (isCatchingOppo)
        {
            anim.PlayAnim(CharacterAnimType.Catch);
        }
        else if (isHoldingWeapon)
        {
            anim.PlayAnim(CharacterAnimType.WeaponIdle);
        }
        else
        {
            anim.PlayAnim(CharacterAnimType.Idle);
        }

        // z is kept equal to y so that z-based checks such as IsClosedZ follow the road position.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);

        // Ends any active hitboxes by recycling every pooled attack.
        ClearAttacks();
    }

    // 行走
    public void Walk(Direction dir, bool faceDir = true)
    {
        // While holding an opponent, walking is allowed only with canCatchMove and skips the state
        // check. Otherwise only Rest, Idle and Walk may start a walk.
        if (isCatchingOppo)
        {
            if (!canCatchMove)
            {
                return;
            }
            anim.PlayAnim(CharacterAnimType.CatchWalk);
        }
        else
        {
            if (state != State.Rest && state != State.Idle && state != State.Walk)
            {
                return;
            }
            if (isHoldingWeapon)
            {
                anim.PlayAnim(CharacterAnimType.WeaponWalk);
            }
            else
            {
                anim.PlayAnim(CharacterAnimType.Walk);
            }
        }

        comboLevel = ComboLevel.None;
        damageCombo = 0;
        // Each call moves one fixed step's worth: at walkSpeed 2 and a fixedDeltaTime of 0.02,
        // that is 0.04 units sideways or 0.03 vertically. walkScreenBorder.x and .y are the left
        // and right limits, and roadBorder.x and .y the top and bottom. canLeaveScreen lifts only
        // the sideways limits.
        if (dir == Direction.Left)
        {
            if (faceDir)
            {
                Face(true);
            }
            if (canLeaveScreen || transform.position.x > walkScreenBorder.x)
            {
                transform.Translate(Vector3.left * Time.fixedDeltaTime * walkSpeed);
            }
        }
        else if (dir == Direction.Right)
        {
            if (faceDir)
            {
                Face(false);
            }
            if (canLeaveScreen || transform.position.x < walkScreenBorder.y)
            {
                transform.Translate(Vector3.right * Time.fixedDeltaTime * walkSpeed);
            }
        }
        else if (dir == Direction.Up)
        {
            if (transform.position.y < roadBorder.x)
            {
                transform.Translate(Vector3.up * Time.fixedDeltaTime * walkSpeed * 0.75f); // 纵向行走较慢
            }
        }
        else if (dir == Direction.Down)
        {
            if (transform.position.y > roadBorder.y)
            {
                transform.Translate(Vector3.down * Time.fixedDeltaTime * walkSpeed * 0.75f);
            }
        }
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);
        state = State.Walk;
    }

    // 转向
    protected override void OnFaced(bool isLeft)
    {
        // Keeps every pooled attack mirrored to match the new facing.
        foreach(Projectile proj in attacks)
        {
            proj.FlipX(isLeft);
        }
    }

    // 获得抓住位置
    public Vector3 GetCatchPos()
    {
        // z is pushed 0.01 past the grabber's z, so the held character never shares the grabber's
        // depth.
        if (IsFaceRight())
        {
            return transform.position + (Vector3)catchPos + Vector3.forward * 0.01f;
        }
        return transform.position + new Vector3(-catchPos.x, catchPos.y, 0.01f);
    }

    // 获得离跳跃起点的高度
    public float GetDropHeight()
    {
        // Positive while above the height where the current jump, blow or throw began.
        return transform.position.y - jumpStartPos.y;
    }

    // 跳跃
    public void Jump(Direction dir1 = Direction.None, Direction dir2 = Direction.None)
    {
        comboLevel = ComboLevel.None;
        damageCombo = 0;
        state = State.Jump;

        // jumpStartPos is the ground height that Drop later returns to.
        jumpStartPos = transform.position;
        // Keeps the hold through the jump only when canCatchMove is set; any other jump first lets
        // go.
        if (isCatchingOppo && canCatchMove)
        {
            anim.PlayAnim(CharacterAnimType.CatchJump);
        }
        else
        {
            Release();
            anim.PlayAnim(CharacterAnimType.Jump);
        }

        jumpTimer = jumpTime;
        // Rises jumpHeight over jumpTime fixed steps with an ease-out (2 units over 19 steps by
        // default). jumpTimer drops by one on each fixed update, and Drop follows when the rise
        // ends.
        transform.DOMoveY(transform.position.y + jumpHeight, Time.fixedDeltaTime * jumpTime).SetEase(Ease.OutQuad).SetUpdate(UpdateType.Fixed)
            .OnUpdate(() =>
            {
                jumpTimer--;
            })
            .OnComplete(() =>
            {
                Drop();
            }).id = State.Jump + "" + Id;

        // 空翻
        if (dir2 != Direction.None)
        {
            Face(dir2 == Direction.Left);
            Flip(dir1, dir2);
        }

        sfx.Play(CharacterSfxType.Jump);
    }

    // 空翻
    public void Flip(Direction dir1 = Direction.None, Direction dir2 = Direction.None)
    {
        // power is the share of the rise still left: 1 at takeoff and near 0 at the apex. Its sign
        // is positive for Right and negative for anything else. The signed value is clamped to a
        // size of at least 0.5, while abs keeps the unclamped size for the duration and for
        // choosing when the flip pose starts.
        float dir = dir2 == Direction.Right ? 1 : -1;
        float power = jumpTimer * dir / jumpTime;

        state = State.Jump_Flip;
        float abs = Mathf.Abs(power);
        if (power > 0)
        {
            power = Mathf.Clamp(power, 0.5f, 1);
        }
        else
        {
            power = Mathf.Clamp(power, -1, -0.5f);
        }
        // With the defaults, a flip at takeoff moves 2 units (1 if dir1 is also given) over 19+19
        // = 38 steps. A flip started at jumpTimer 5 has power 5/19 ≈ 0.26, clamped to 0.5, so it
        // moves 1 unit over about 19×0.26+19 ≈ 24 steps.
        float landPos = transform.position.x + jumpWidth * power * ((dir1 != Direction.None && Mathf.Abs(power) == 1) ? 0.5f : 1);
        transform.DOMoveX(landPos, Time.fixedDeltaTime * (jumpTime * abs + dropTime)).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed)
            .OnUpdate(() => 
            {
                // Once the character reaches a side border, x is snapped to landPos clamped into
                // the borders. That pins the character at the border when landPos lies beyond it.
                if (!canLeaveScreen)
                {
                    if (transform.position.x <= walkScreenBorder.x 
                || transform.position.x >= walkScreenBorder.y)
                    {
                        transform.position = new Vector3(Mathf.Clamp(landPos, walkScreenBorder.x, walkScreenBorder.y),
                            transform.position.y, transform.position.z);
                    }
                }
            }).id = State.Jump_Flip + "" + Id;

        // 起跳时稍后播放空翻动作
        if (abs >= 1)
        { 
            // A full-power flip waits 5 steps before the flip pose, using a scale tween only as a
            // timer. That timer shares the Jump_Flip id, so Cancel stops it together with the
            // move.
            transform.DOScale(1, Time.fixedDeltaTime * 5).OnComplete(() =>
            {
                if (power > 0)
                {
                    anim.PlayAnim(CharacterAnimType.FlipForward);
                }
                else
                {
                    anim.PlayAnim(CharacterAnimType.FlipBackward);
                }
            }).id = State.Jump_Flip + "" + Id;
        }
        // 半空中立即播放空翻动作
        else
        {
            if (power > 0)
            {
                anim.PlayAnim(CharacterAnimType.FlipForward);
            }
            else
            {
                anim.PlayAnim(CharacterAnimType.FlipBackward);
            }
        }
    }

    // 坠地
    public void Drop()
    {
        // Only a plain jump or a release from a grab changes the pose. A flip, a jump attack and
        // other callers keep their current animation while falling.
        if (state == State.Jump || state == State.OnGrabbed)
        {
            if (isCatchingOppo)
            {
                anim.PlayAnim(CharacterAnimType.CatchDrop);
            }
            else
            {
                anim.PlayAnim(CharacterAnimType.Drop);
            }
        }

        state = State.Drop;

        // Falls back to jumpStartPos.y over dropTime steps with an ease-in, then calls Land.
        transform.DOMoveY(jumpStartPos.y, Time.fixedDeltaTime * dropTime).SetEase(Ease.InQuad)
            .OnComplete(() => 
            {
                Land();
            }).id = State.Drop + "" + Id;
    }

    // 落地
    public void Land()
    {
        // Landing releases any hold, shows the idle pose for landTime steps, then calls Idle,
        // which clears comboLevel and the attacks.
        state = State.Land;

        anim.PlayAnim(CharacterAnimType.Idle);
        Release();
        transform.DOScale(1, Time.fixedDeltaTime * landTime).OnComplete(() =>
        {
            Idle();
        }).id = State.Land + "" + Id;

        sfx.Play(CharacterSfxType.Land);
    }

    // 发出拳打
    public bool AttackPre(AttackType type)
    {
        // Touching a collectable item turns the attack input into a pickup. The false return tells
        // the caller that no attack started.
        if(collectableItem != null)
        {
            comboLevel = ComboLevel.None;
            OnPickUpItem(collectableItem);
            return false;
        }

        // Each branch cancels pending recovery tweens, so a new press cuts recovery short and
        // chains the next hit. The heavy branch also cancels ComboRecover.
        state = State.AttackPre;
        int time = 0;
        if (type == AttackType.Punch)
        {
            Cancel(State.AttackRecover);
            // 在拿着武器时
            if (isHoldingWeapon)
            {
                anim.PlayAnim(CharacterAnimType.WeaponAttack);
                time = weaponAttackPre;
            }
            else
            {
                anim.PlayAnim(CharacterAnimType.Attack01Pre);
                time = attackPre;
            }
        }
        else if (type == AttackType.Combo)
        {
            Cancel(State.AttackRecover);

            anim.PlayAnim(CharacterAnimType.Attack02Pre);
            time = comboPre;
        }
        else
        {
            Cancel(State.AttackRecover);
            Cancel(State.ComboRecover);
            anim.PlayAnim(CharacterAnimType.Attack03Pre);
            time = finalPre;
        }

        // After the windup, comboLevel picks the strike: up to Second goes to Attack, anything
        // higher to FinalAttack. comboLevel can still rise during the windup through
        // OnAttackCombo.
        transform.DOScale(1, time * Time.fixedDeltaTime).OnComplete(() =>
        {
            if (comboLevel <= ComboLevel.Second)
            {
                Attack();
            }     
            else // 拳法浑厚时为超重拳
            {
                FinalAttack();
            }
        }).id = State.AttackPre + "" + Id;
        return true;
    }

    // 发出拳打2
    public void Attack()
    {
        Cancel(State.AttackRecover);
        state = State.Attack;
        
        // If no hit raised comboLevel since the last swing, the chain restarts at None. For
        // example, a punch at None that lands a hasCombo hit raises comboLevel to the next level
        // through OnAttackCombo. The following Attack sees it above preComboLevel and keeps it.
        if(preComboLevel >= comboLevel)
        {
            comboLevel = ComboLevel.None;
        }
        preComboLevel = comboLevel;

        // Below Second, the plain or weapon hitbox and pose are used; at Second, the combo hitbox
        // and pose. Both recover through AttackRecover with the matching type.
        if (comboLevel < ComboLevel.Second)
        {
            // 在拿着武器时
            int time;
            if (isHoldingWeapon)
            {
                time = weaponAttackTime;
                anim.PlayAnim(CharacterAnimType.WeaponAttack);
                EnableAttack(AttackType.Weapon);
            }
            else
            {
                time = attackTime;
                anim.PlayAnim(CharacterAnimType.Attack01);
                EnableAttack(AttackType.Punch);
            }

            transform.DOScale(1, time * Time.fixedDeltaTime).OnComplete(() =>
            {
                AttackRecover(AttackType.Punch);
            }).id = State.Attack + "" + Id;
        }
        // 拳法精湛时拳法会呈现出不同的姿态
        else
        {
            anim.PlayAnim(CharacterAnimType.Attack02);
            EnableAttack(AttackType.Combo);

            transform.DOScale(1, comboTime * Time.fixedDeltaTime).OnComplete(() =>
            {
                AttackRecover(AttackType.Combo);
            }).id = State.Attack + "" + Id;
        }

        if (isHoldingWeapon)
        {
            sfx.Play(CharacterSfxType.WeaponAttack);
        }
        else
        {
            sfx.Play(CharacterSfxType.Attack);
        }
    }

    // 最强重拳
    private void FinalAttack()
    {
        // A short leap: 0.5 units forward over 4 steps and jumpHeight up over finalTime steps,
        // then FinalAttackRecover falls back to the saved jumpStartPos. comboLevel is reset, so
        // the chain starts over afterwards.
        state = State.FinalAttack;
        comboLevel = ComboLevel.None;
        EnableAttack(AttackType.Final);

        anim.PlayAnim(CharacterAnimType.Attack03);
        jumpStartPos = transform.position; 
        float landPos = transform.position.x + (IsFaceRight() ? 0.5f : -0.5f);
        // This sideways tween carries no id, so Cancel(State.FinalAttack) stops only the vertical
        // part.
        transform.DOMoveX(landPos, Time.fixedDeltaTime * 4).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed)
            .OnUpdate(() =>
            {
                if (!canLeaveScreen)
                {
                    if (transform.position.x <= walkScreenBorder.x
                || transform.position.x >= walkScreenBorder.y)
                    {
                        transform.position = new Vector3(Mathf.Clamp(landPos, walkScreenBorder.x, walkScreenBorder.y),
                            transform.position.y, transform.position.z);
                    }
                }
            });
        transform.DOMoveY(transform.position.y + jumpHeight, Time.fixedDeltaTime * finalTime).SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                FinalAttackRecover();
            }).id = State.FinalAttack + "" + Id;

        sfx.Play(CharacterSfxType.FinalAttack);
    }

    // 拳打结束
    public void AttackRecover(AttackType type)
    {
        // A type other than Punch or Combo leaves time at 0 and the state unchanged, so Idle
        // follows at once.
        int time = 0;
        // 普通拳打
        if (type == AttackType.Punch)
        {
            state = State.AttackRecover;
            // 在拿着武器时
            if (isHoldingWeapon)
            {
                anim.PlayAnim(CharacterAnimType.WeaponAttackRecover);
                time = weaponAttackRecover;
            }
            else
            {
                anim.PlayAnim(CharacterAnimType.Attack01Recover);
                time = attackRecover;
            }

        }
        // 连续拳打
        else if (type == AttackType.Combo)
        {
            state = State.ComboRecover;
            anim.PlayAnim(CharacterAnimType.Attack02Recover);
            time = comboRecover;
        }

        transform.DOScale(1, time * Time.fixedDeltaTime).OnComplete(() =>
        {
            Idle();
        }).id = State.AttackRecover + "" + Id;
    }

    // 最强重拳 - 坠落
    public void FinalAttackRecover()
    {
        // Falls over finalRecover steps to the height saved when FinalAttack began, then calls
        // Idle.
        state = State.FinalAttackRecover;

        anim.PlayAnim(CharacterAnimType.Attack03Recover);
        transform.DOMoveY(jumpStartPos.y, Time.fixedDeltaTime * finalRecover).SetEase(Ease.InQuad)
            .OnComplete(() =>
            {
                Idle();
            }).id = State.FinalAttackRecover + "" + Id;
    }

    // 跃击
    public bool JumpAttack(bool isKnee)
    {
        // Only changes the pose and enables a hitbox; the jump's own tweens keep moving the
        // character. Drop keeps this pose because the state is no longer Jump, and the hitbox
        // lasts until Idle recycles it after landing.
        if (!canJump)
        {
            return false;
        }
        state = State.Jump_Attack;
        if (isKnee && hasKneeSkill)
        {
            anim.PlayAnim(CharacterAnimType.JumpKnee);
            EnableAttack(AttackType.JumpKnee);
        }
        else
        {
            anim.PlayAnim(CharacterAnimType.JumpKick);
            EnableAttack(AttackType.JumpKick);
        }
        return true;
    }

    // 抓住敌人
    public void Grab(AvatarController target)
    {
        // The target decides through OnGrab whether it can be grabbed; only on success is it kept
        // as opponent and the hold started. OnGrab records this character as the target's opponent
        // even when it refuses.
        if (target.OnGrab(this))
        {
            opponent = target;
            Catch();
        }
        RefreshOpponent();
    }

    // 擒拿抓捕
    public void Catch()
    {
        // Holds for catchTime steps (62 by default), then lets go and idles. CatchAttack restarts
        // this timer each time it comes back here.
        state = State.Catch;
        anim.PlayAnim(CharacterAnimType.Catch);

        isCatchingOppo = true;
        transform.DOScale(1, Time.fixedDeltaTime * catchTime).OnComplete(() =>
        {
            Release();
            Idle();
        }).id = State.Catch + "" + Id;
    }

    // 松开
    private void Release()
    {
        // Stops the hold timer first, then tells the held opponent to fall. comboLevel is cleared
        // on every call, whether or not anything was held.
        Cancel(State.Catch);
        if (isCatchingOppo)
        {
            isCatchingOppo = false;
            if(opponent != null)
            {
                opponent.OnRelease();
            }
        }
        comboLevel = ComboLevel.None;
    }

    // 擒拿时攻击
    public void CatchAttack()
    {
        // The knee interrupts the hold timer. When the knee ends, the hold resumes with a fresh
        // catchTime if isCatchingOppo is still set.
        Cancel(State.Catch);

        state = State.Catch_Attack;
        anim.PlayAnim(CharacterAnimType.CatchKnee);

        transform.DOScale(1, Time.fixedDeltaTime * catchAttackTime).OnComplete(() =>
        {
            if (isCatchingOppo)
            {
                Catch();
            }
            else
            {
                Idle();
            }
        }).id = State.Catch_Attack + "" + Id;

        if(opponent != null)
        {
            // Every third knee is the final variant. Knees one and two use Catch and raise the
            // count to 1 and 2; the third sees 2, uses CatchFinal and resets the count to 0.
            if (catchAttackCombo >= 2)
            {
                opponent.OnHit(GetAttack(AttackType.CatchFinal));
                catchAttackCombo = 0;
            }
            else
            {
                opponent.OnHit(GetAttack(AttackType.Catch));
                catchAttackCombo++;
            }
        }
    }

    // 拳打技・擒投
    public void ThrowOpponent(bool isFaceLeft)
    {
        // A throw needs a remembered opponent within Medium range on the same lane. It must also
        // re-grab that opponent through OnGrab, which accepts when this character already holds it
        // or when it is in a grabbable state.
        if (opponent == null || GetCloseLevel(opponent.transform.position) > CloseLevel.Medium || !opponent.OnGrab(this))
        {
            return;
        }

        Cancel(State.ComboRecover);
        Cancel(State.AttackRecover);
        Cancel(State.Catch);

        state = State.Throw;
        Face(isFaceLeft);
        comboLevel = ComboLevel.None;
        anim.PlayAnim(CharacterAnimType.Throw);
        // The thrower stays invincible for throwTime steps, until the timer ends.
        ToggleInvincible(true);

        transform.DOScale(1, Time.fixedDeltaTime * throwTime).OnComplete(() =>
        {
            ToggleInvincible(false);
            Idle();
        }).id = State.Throw + "" + Id;

        // The hold flag is cleared without Release, so the opponent does not get OnRelease and
        // fall in place; OnThrow moves it instead.
        isCatchingOppo = false;
        opponent.OnThrow(CreateProjectile(AttackType.ThrowHit, Vector2.zero));
        sfx.Play(CharacterSfxType.CatchThrow);
    }

    // 天降
    public void DropCrash()
    {
        if (opponent == null)
        {
            return;
        }

        Cancel(State.Jump);
        Cancel(State.Catch);

        // isCatchingOppo is cleared before Drop, so Drop never picks CatchDrop. The CatchCrash
        // pose then replaces whatever Drop set.
        isCatchingOppo = false;
        opponent.OnHit(GetAttack(AttackType.Crash));
        Drop();
        anim.PlayAnim(CharacterAnimType.CatchCrash);
        sfx.Play(CharacterSfxType.CatchThrow);
    }

    // 投出武器
    public bool ThrowWeapon()
    {
        if (!isHoldingWeapon)
        {
            return false;
        }

        Cancel(State.AttackPre);
        state = State.SpecialSkill;
        anim.PlayAnim(CharacterAnimType.WeaponThrow);
        int delayer = 0;
        // The projectile spawns on the weaponThrowDelay-th fixed update (step 6 of 29 by default).
        // delayer is captured by the lambda, so it counts once per throw. The weapon is marked
        // gone only when the whole throw ends.
        transform.DOScale(1, Time.fixedDeltaTime * weaponThrowTime).SetUpdate(UpdateType.Fixed).OnUpdate(() =>
        {
            if (delayer < weaponThrowDelay)
            {
                delayer++;
                if (delayer >= weaponThrowDelay)
                {
                    CreateProjectile(AttackType.ThrowWeapon, IsFaceRight() ? Vector2.right : Vector2.left);
                }
            }
        }).OnComplete(() =>
        {
            isHoldingWeapon = false;
            Idle();
        }).id = State.SpecialSkill + "" + Id;

        sfx.Play(CharacterSfxType.Jump);
        return true;
    }

    // 必杀技
    public bool UseSkill(int skillId)
    {
        Skill usingSkill = skills[skillId];
        // A player below the skill's level, or anyone holding a weapon, is refused. Characters
        // without a player skip the level check. skillId must be a valid index into skills.
        if((player != null && player.level < skills[skillId].level) || isHoldingWeapon)
        {
            return false;
        }

        // The tweens of each state listed in the skill's conditions are cancelled, so the skill
        // can cut into those actions.
        foreach(State s in usingSkill.conditions)
        {
            Cancel(s);
        }

        state = State.SpecialSkill;
        usingSkillId = skillId;
        anim.PlayAnim(usingSkill.anim);
        int delayer = 0;

        // 技能0:延迟发射飞行体
        if (skillId == 0)
        {
            // Skill 0 fires its projectile after projDelay fixed updates and idles after
            // pre+stay+recover steps. Any other skill plays out those steps and then chains into
            // FinalAttack.
            transform.DOScale(1, Time.fixedDeltaTime * (usingSkill.pre + usingSkill.stay + usingSkill.recover)).SetUpdate(UpdateType.Fixed).OnUpdate(() =>
            {
                if (delayer < usingSkill.projDelay)
                {
                    delayer++;
                    if (delayer >= usingSkill.projDelay)
                    {
                        CreateProjectile(usingSkill.proj, IsFaceRight() ? Vector2.right : Vector2.left);
                    }
                }
            }).OnComplete(() =>
            {
                Idle();
            }).id = State.SpecialSkill + "" + Id;
        }
        // 其他技能:接最强重拳
        else
        {
            transform.DOScale(1, Time.fixedDeltaTime * (usingSkill.pre + usingSkill.stay + usingSkill.recover)).OnComplete(() =>
            {
                FinalAttack();
            }).id = State.SpecialSkill + "" + Id;
        }

        sfx.Play(usingSkill.sfx);
        return true;
    }

    // 根据枚举创建拳打飞行体
    private Projectile CreateProjectile(AttackType type, Vector2 dir)
    {
        // Looks up the prefab by AttackType and spawns a copy of it.
        return CreateProjectile(GetAttack(type), dir);
    }

    // 根据预制体创建拳打飞行体
    private Projectile CreateProjectile(Projectile pj, Vector2 dir)
    {
        // A new instance is made on each call instead of using the pooled entry. It starts at
        // throwWeaponPos from this character, gets dir, faces the way the owner faces, and is
        // enabled and activated.
        Projectile copy = Instantiate(pj, transform.position + (Vector3)throwWeaponPos, Quaternion.identity);
        copy.dir = dir;
        copy.Face(!IsFaceRight());
        copy.Enable();
        copy.gameObject.SetActive(true);

        return copy;
    }

    // 旋风攻击
    public bool RollingAttack()
    {
        // Rolling costs selfRollingDamage hp up front and is refused below that, so with exactly 6
        // hp it still runs and leaves 0. It cancels attack, hit, hold and grabbed tweens, so it
        // can start from any of those.
        if (!hasRollingSkill)
        {
            return false;
        }

        if(hp < selfRollingDamage)
        {
            return false;
        }

        hp -= selfRollingDamage;
        if (player != null)
        {
            Hud.inst.RefreshHp(player.console);
        }

        Cancel(State.Attack);
        Cancel(State.AttackPre);
        Cancel(State.AttackRecover);
        Cancel(State.Damaged);
        Cancel(State.Catch);
        Cancel(State.OnGrabbed);
        
        EnableAttack(AttackType.Rolling);

        comboLevel = ComboLevel.None;
        state = State.RollingAttack;
        Release();

        anim.PlayAnim(CharacterAnimType.RollingAttack);
        jumpStartPos = transform.position;

        // The rise and fall are nested tweens with the same RollingAttack id, so Cancel stops
        // whichever is running. The fall ends in Idle, which recycles the rolling hitbox.
        transform.DOMoveY(transform.position.y + jumpHeight, Time.fixedDeltaTime * jumpTime).OnComplete(() =>
        {
            transform.DOMoveY(jumpStartPos.y, Time.fixedDeltaTime * dropTime)
                .SetEase(Ease.InQuad)
                .OnComplete(() =>
                {
                    Idle();
                }).id = State.RollingAttack + "" + Id;
        }).id = State.RollingAttack + "" + Id;

        sfx.Play(CharacterSfxType.RollingAttack, 5, 0.1f);
        return true;
    }

    // 受攻击
    public void OnHit(Projectile hit)
    {
        // exp is overwritten by every incoming hit, so the value granted at death comes from the
        // last hit.
        exp = hit.exp;

        // The shooter becomes killer and, unless it is holding someone, takes this character as
        // its opponent.
        if (hit.shooter != null)
        {
            killer = hit.shooter;
            if (!hit.shooter.isCatchingOppo)
            {
                hit.shooter.opponent = this;
            }
        }

        // A defending character blocks any hit not marked isIndefendable. The effect, the turn to
        // face the hit and the shooter's combo still happen, but no hp is lost and the hit
        // counters reset.
        if (state == State.Defend && !hit.isIndefendable)
        {
            hit.ShowVfx(transform.position);
            if (hit.shooter != null)
            {
                hit.shooter.RefreshOpponent();
                hit.shooter.OnAttackCombo();
                opponent = hit.shooter;
            }
            FaceToHit(hit);
            hit.OnCollided();
            damageCombo = 0;
            catchAttackCombo = 0;
            OnDefend();
            RefreshOpponent();
            return;
        }

        // A Damaged character ignores hits from anyone but its current opponent. A third party's
        // hit while grabbed makes the grabber let go. Knocked-down, rolling and dead states ignore
        // hits. Airborne states take damage and are blown away without going through TakeDamage.
        switch (state)
        {
            case State.Damaged:
                if(opponent != null && opponent != hit.shooter)
                {
                    return;
                }
                break;
            case State.OnGrabbed:
                if (opponent != hit.shooter)
                {
                    opponent.Release();
                }
                break;
            case State.Blow:
            case State.Fall:
            case State.Lie:
            case State.RollingAttack:
            case State.Rolling_Move:
            case State.Dead:
                return;
            case State.Jump:
            case State.Jump_Flip:
            case State.Jump_Attack:
            case State.Drop:
            case State.FinalAttack:
            case State.FinalAttackRecover:
                OnDamage(hit);
                OnBlow();
                return;
            default:
                break;
        }
        // Grounded hits release any hold, apply damage, and then let TakeDamage choose between
        // stagger and blow.
        Release();
        OnDamage(hit);
        TakeDamage(hit);
        if(hit.shooter != null)
        {
            hit.shooter.RefreshOpponent();
        }
    }

    // 是否在半空中
    private bool IsInAir()
    {
        // States counted as airborne. OnBlow uses this to keep the earlier ground height instead
        // of the current y.
        switch(state)
        {
            case State.Jump:
            case State.Jump_Flip:
            case State.Jump_Attack:
            case State.Drop:
            case State.OnThrow:  
            case State.Blow:
            case State.Fall:
            case State.FinalAttack:
            case State.FinalAttackRecover:
            case State.OnGrabbed:
            case State.RollingAttack:
                return true;
            default:
                return false;
        }
    }

    // 受伤
    private void TakeDamage(Projectile hit)
    {
        ClearAttacks();

        // After OnDamage, hp is at least -1, and -1 means the hit was fatal. A fatal hit always
        // leads to a blow, and OnFall then calls OnDie.
        if (hp >= 0)
        {
            // 吹飞
            if(damageCombo >= 2 || hit.isBlow)
            {
                // Reached after two consecutive low hits (damageCombo 2) or on a blow hit, e.g.
                // low, low, then any third hit. The shooter lets go of whatever it holds.
                damageCombo = 0;
                if(hit.shooter != null)
                {
                    hit.shooter.Release();
                }
                OnBlow(hit.isBlowHigh);
            }
            // 受到技能影响
            else
            {
                // A hit marked hasCombo lets the shooter's chain advance through OnAttackCombo,
                // and the shooter becomes this character's opponent.
                if(hit.shooter != null)
                {
                    if (hit.hasCombo)
                    {
                        hit.shooter.OnAttackCombo();
                    }
                    opponent = hit.shooter;
                }
                OnDamaged(hit.isLow);
            }
        }
        // 体力耗尽
        else
        {
            damageCombo = 0;
            if(hit.shooter != null)
            {
                hit.shooter.Release();
            }
            OnBlow(hit.isBlowHigh);
        }
        catchAttackCombo = 0;

        if (hit.HasHitVfx())
        {
            if (hit.isBloody)
            {
                sfx.Play(CharacterSfxType.BloodyDamaged);
            }
            else
            {
                sfx.Play(CharacterSfxType.Damaged);
            }
        }

        RefreshOpponent();
    }

    // 受伤减血
    private void OnDamage(Projectile hit)
    {
        // The hit effect appears a quarter of the way from this character toward the projectile.
        hit.ShowVfx(Vector3.Lerp(transform.position, hit.transform.position, 0.25f));
        OnDamage(hit.GetDamage());
        FaceToHit(hit);
        hit.OnCollided();
    }
    private void OnDamage(int damage)
    {
        hp -= damage;
        // Clamped at -1, so a fatal hit always leaves the same negative value; for example, hp 5
        // hit for 12 ends at -1. hp also cannot rise above maxHp here.
        hp = Mathf.Clamp(hp, -1, maxHp);
        if (player != null)
        {
            Hud.inst.RefreshHp(player.console);
        }
        // Also refreshes the HUD entry of the opponent's player.
        if (opponent != null && opponent.player != null)
        {
            Hud.inst.RefreshOpponent(opponent.player.console);
        }
    }

    // 被擒拿时
    public void OnGrabbed()
    {
        // Cancels movement, attack, defend, landing and squat tweens, so nothing else moves the
        // character while it is held.
        Cancel(State.Damaged);
        Cancel(State.Jump);
        Cancel(State.Jump_Flip);
        Cancel(State.Drop);
        Cancel(State.Land);

        Cancel(State.Attack);
        Cancel(State.AttackPre);
        Cancel(State.AttackRecover);
        Cancel(State.ComboRecover);

        Cancel(State.Defend);

        Cancel(State.Land);
        Cancel(State.Squat);

        state = State.OnGrabbed;

        // Saved so that OnRelease and Drop later fall back to this height.
        jumpStartPos = transform.position;

        anim.PlayAnimInTime(CharacterAnimType.Idle, 0);
        // Lets go of anyone this character was itself holding.
        Release();

        // grabber is captured so the follow loop stays tied to it even if opponent changes later.
        // For catchTime steps, each fixed update turns the character toward the grabber and pins
        // it to the grabber's catch point; then it idles.
        AvatarController grabber = opponent;
        Face(grabber.transform.position);
        transform.position = grabber.GetCatchPos();

        // A grabbed character loses its weapon, with Random.value making isBroken true about half
        // the time.
        DropWeapon(Random.value > 0.5f);

        transform.DOScale(1, Time.fixedDeltaTime * catchTime)
            .SetUpdate(UpdateType.Fixed)
            .OnUpdate(() =>
            {
                Face(grabber.transform.position);
                transform.position = grabber.GetCatchPos();
            })
            .OnComplete(() =>
            {
                Idle();
            }).id = State.OnGrabbed + "" + Id;
    }

    // 丢下拿到的道具(仅限武器)
    public void DropWeapon(bool isBroken)
    {
        // The held-weapon sprite is detached and arcs away. It rises throwPos.y×4 = 3 units over
        // weaponDropUpTime steps, then falls back to the character's y at the time of the call.
        // Meanwhile it slides throwPos.x×2 = 1 unit behind the facing direction over both phases.
        if (isHoldingWeapon)
        {
            isHoldingWeapon = false;
            droppingWeapon.transform.parent = null;
            droppingWeapon.transform.position = transform.position + Vector3.up * 0.5f;
            droppingWeapon.flipX = !IsFaceRight();
            droppingWeapon.gameObject.SetActive(true);

            Vector3 dropPos = new Vector3(transform.position.x + throwPos.x * (IsFaceRight() ? 2 : -2), transform.position.y, transform.position.z);
            droppingWeapon.transform.DOMoveY(transform.position.y + throwPos.y * 4, weaponDropUpTime * Time.fixedDeltaTime).OnComplete(() =>
            {
                droppingWeapon.transform.DOMoveY(dropPos.y, weaponDropDownTime * Time.fixedDeltaTime).SetEase(Ease.InQuad).OnComplete(() =>
                {
                    // At touchdown, a pickup item for useWeapon is spawned where the sprite
                    // landed, and the sprite is hidden and reattached for reuse. With useWeapon
                    // None, the sprite stays detached where it fell.
                    if (useWeapon != WeaponType.None)
                    {
                        // 生成掉落道具(道具替换)
                        Item weapon = Instantiate(ItemManager.inst.GetItem(ItemType.Weapon, useWeapon), droppingWeapon.transform.position, Quaternion.identity);
                        if (isBroken)
                        {
                            weapon.OnDropped();
                        }
                        // 将掉落武器隐藏并返回上位
                        droppingWeapon.gameObject.SetActive(false);
                        droppingWeapon.transform.position = transform.position + Vector3.up * 0.5f;
                        droppingWeapon.transform.parent = transform;
                    }
                });
            });
            droppingWeapon.transform.DOMoveX(dropPos.x, (weaponDropUpTime + weaponDropDownTime) * Time.fixedDeltaTime).SetEase(Ease.Linear);
        }
    }

    // 擒拿掉地
    public void OnRelease()
    {
        // Called by the grabber's Release. The grab-follow tween stops, and jumpStartPos is set to
        // the current spot, so Drop lands in place and chains Land and Idle.
        damageCombo = 0;
        catchAttackCombo = 0;
        Cancel(State.OnGrabbed);
        jumpStartPos = transform.position;
        Drop();
    }

    // 被投掷
    public void OnThrow(Projectile throwHit)
    {
        damageCombo = 0;
        catchAttackCombo = 0;
        
        Cancel(State.Damaged);
        Cancel(State.OnGrabbed);

        DropWeapon(Random.value > 0.5f);
        
        state = State.OnThrow;

        jumpStartPos = transform.position;
        anim.PlayAnimInTime(CharacterAnimType.OnThrow, 0);

        // For a thrower at the origin facing right, with throwPos (-0.5, 0.75), the victim moves
        // to (-0.5, 0.75), snaps to (0.5, 1.5) and then to (1.5, 1.875) before OnThrowFall.
        Vector3 flyToPos1 = opponent.transform.position + new Vector3(opponent.IsFaceRight() ? throwPos.x : -throwPos.x, throwPos.y, 0);
        Vector3 flyToPos2 = opponent.transform.position + new Vector3(opponent.IsFaceRight() ? -throwPos.x : throwPos.x, throwPos.y * 2, 0);
        Vector3 fallPos = opponent.transform.position + new Vector3((opponent.IsFaceRight() ? -throwPos.x : throwPos.x) * 3, throwPos.y * 2.5f, 0);
        
        // The throw hitbox is given this character's cld through ToggleIgnore. A parallel timer
        // then keeps the hitbox on the body for throwHit.life fixed steps.
        throwHit.ToggleIgnore(cld, true);

        transform.DOScale(1, Time.fixedDeltaTime * throwHit.life).SetUpdate(UpdateType.Fixed).OnUpdate(() =>
        {
            if (gameObject != null && throwHit != null)
            {
                throwHit.transform.position = transform.position;
            }
        });
        // The first leg is a tween over onThrowPart1Time steps. The second and third positions are
        // instant snaps separated by onThrowPart2Time steps of waiting.
        transform.DOMove(flyToPos1, Time.fixedDeltaTime * onThrowPart1Time).OnComplete(() =>
        {
            transform.position = flyToPos2;
            transform.DOScale(1, Time.fixedDeltaTime * onThrowPart2Time).OnComplete(() =>
            {
                transform.position = fallPos;
                OnThrowFall();
            }).id = State.OnThrow + "" + Id;
        });
    }

    // 被投掷后着落
    public void OnThrowFall()
    {
        state = State.Fall;
        anim.PlayAnimInTime(CharacterAnimType.Blow, 0);
        
        // Slides 1.5 × jumpWidth = 3 units in the thrower's facing direction while bouncing down
        // to the pre-throw height, both over onThrowFallTime (44) steps.
        float landPos = transform.position.x + (opponent.IsFaceRight() ? 1 : -1) * jumpWidth * 1.5f;
        
        transform.DOMoveX(landPos, Time.fixedDeltaTime * onThrowFallTime).SetEase(Ease.OutQuad).SetUpdate(UpdateType.Fixed)
            .OnUpdate(()=> 
            {
                if (!canLeaveScreen)
                {
                    if (transform.position.x <= walkScreenBorder.x
                || transform.position.x >= walkScreenBorder.y)
                    {
                        transform.position = new Vector3(Mathf.Clamp(landPos, walkScreenBorder.x, walkScreenBorder.y),
                            transform.position.y, transform.position.z);
                    }
                }
            }).id = State.Fall + "" + Id;
        transform.DOMoveY(jumpStartPos.y, Time.fixedDeltaTime * onThrowFallTime).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            // Damage is applied only at landing, using the thrower's Throw attack. hp below 0 goes
            // straight to OnDie instead of the lie-and-get-up sequence.
            OnDamage(opponent.GetAttack(AttackType.Throw).GetDamage());
            if (hp < 0)
            {
                OnDie();
            }
            else
            {
                OnLie();
            }

            sfx.Play(CharacterSfxType.Damaged);
        }).id = State.Fall + "" + Id;
    }

    // 面向攻击来源
    private void FaceToHit(Projectile hit)
    {
        if (hit.shooter != null)
        {
            // When shooter and target are more than 0.5 apart, the target faces the projectile's
            // side. When they nearly overlap, it faces against the shooter's facing, which points
            // it toward the shooter.
            if (Mathf.Abs(transform.position.x - hit.shooter.transform.position.x) > 0.5f)
            {
                Face(hit.transform.position.x < transform.position.x);
            }
            else
            {
                Face(hit.shooter.IsFaceRight());
            }
        }
        else
        {
            Face(hit.transform.position.x < transform.position.x);
        }
    }

    // 攻击连打
    public void OnAttackCombo()
    {
        // Raises comboLevel one step above the level of the last swing rather than the current
        // level, so several hits from one swing don't stack. Only one WaitCombo runs at a time.
        comboLevel = preComboLevel + 1;
        if (!isWaitingCombo)
        {
            isWaitingCombo = true;
            StopCoroutine("WaitCombo");
            StartCoroutine(WaitCombo());
        }
    }
    IEnumerator WaitCombo()
    {
        // Waits up to comboWait fixed-time intervals (30 by default). If comboLevel changes
        // meanwhile, through a new level or a reset by Idle, Walk or another action, waiting stops
        // and the level is left as it is. Otherwise the pending level lapses to None.
        ComboLevel startCombo = comboLevel;
        int timer = 0;

        while (timer < comboWait)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);

            timer++;

            // 连打等级变化时停止等待
            if (startCombo != comboLevel)
            {
                isWaitingCombo = false;
                yield break;
            }
        }

        isWaitingCombo = false;
        comboLevel = ComboLevel.None;
    }

    // 防御
    public void OnDefend()
    {
        comboLevel = ComboLevel.None;
        state = State.Defend;
        anim.PlayAnim(CharacterAnimType.Defend);
    }

    // 受伤(减血后)
    public void OnDamaged(bool isLow)
    {
        // A low hit adds to damageCombo and a high hit resets it, so only consecutive low hits
        // lead to the knockdown in TakeDamage.
        if (isLow)
        {
            damageCombo++;
        }
        else
        {
            damageCombo = 0;
        }

        catchAttackCombo = 0;

        // Cancel(state) stops whatever timed action the current state was running before the state
        // is replaced.
        Cancel(state);
        Cancel(State.Jump);
        Cancel(State.Jump_Flip);
        Cancel(State.Drop);
        Cancel(State.Land);
        Cancel(State.Damaged);

        DropWeapon(Random.value > 0.5f);
        
        comboLevel = ComboLevel.None;
        // A held character stays OnGrabbed so the grabber's follow tween keeps working. After
        // damageTime steps it only goes back to the idle pose instead of calling Idle.
        if (state != State.OnGrabbed)
        {
            state = State.Damaged;
        }

        // 击打下段与上段施放不同的动作
        if (isLow)
        {
            anim.PlayAnim(CharacterAnimType.Damaged01);
        }
        else
        {
            anim.PlayAnim(CharacterAnimType.Damaged02);
        }

        transform.DOScale(1, Time.fixedDeltaTime * damageTime).OnComplete(() =>
        {
            if (state != State.OnGrabbed)
            {
                Idle();
            }
            else
            {
                anim.PlayAnimInTime(CharacterAnimType.Idle, 0);
            }
        }).id = State.Damaged + "" + Id;
    }

    // 受伤飞出
    public void OnBlow(bool isHigh = false)
    {
        Cancel(state);
        Cancel(State.Attack);
        Cancel(State.AttackPre);
        Cancel(State.AttackRecover);
        Cancel(State.ComboRecover);
        Cancel(State.Jump);
        Cancel(State.Jump_Flip);
        Cancel(State.Drop);
        Cancel(State.Land);
        Cancel(State.Damaged);

        DropWeapon(Random.value > 0.5f);
        damageCombo = 0;
        // Only a grounded hit records the current spot as the landing height. A character knocked
        // out of the air falls back to where its jump or lift began.
        if (!IsInAir())
        {
            jumpStartPos = transform.position;
        }
        
        comboLevel = ComboLevel.None;
        
        state = State.Blow;
        anim.PlayAnim(CharacterAnimType.Blow);
        // Rises blowHeight (1.5), or jumpHeight (2) when isHigh, over blowTime (40) steps, then
        // calls OnFall. Meanwhile it drifts blowWidth or jumpWidth (both 2) against its facing
        // over blowTime+fallTime (55) steps. After FaceToHit, that direction is away from the
        // hitter.
        transform.DOMoveY(transform.position.y + (isHigh ? jumpHeight : blowHeight), blowTime * Time.fixedDeltaTime).SetEase(Ease.OutQuad)
            .OnComplete(() =>
            {
                OnFall();
            }).id = State.Blow + "" + Id;
        float landPos = transform.position.x + (IsFaceRight() ? -1 : 1) * (isHigh ? jumpWidth : blowWidth);
        transform.DOMoveX(landPos, (blowTime + fallTime) * Time.fixedDeltaTime).SetEase(Ease.Linear).SetUpdate(UpdateType.Fixed)
            .OnUpdate(() =>
            {
                if (!canLeaveScreen)
                {
                    if (transform.position.x <= walkScreenBorder.x
                || transform.position.x >= walkScreenBorder.y)
                    {
                        transform.position = new Vector3(Mathf.Clamp(landPos, walkScreenBorder.x, walkScreenBorder.y),
                            transform.position.y, transform.position.z);
                    }
                }
            });

        if (!canLeaveScreen)
        {
            sfx.Play(CharacterSfxType.Blowed);
        }
    }

    // 吹飞下落
    public void OnFall()
    {
        state = State.Fall;
        anim.PlayAnim(CharacterAnimType.Fall);
        // Bounces down over fallTime steps. Within 0.2 of the ground it switches to the bounce
        // pose and plays the fall sound unless a sound is already playing. The character then dies
        // if hp is below 0, otherwise it lies down.
        transform.DOMoveY(jumpStartPos.y, Time.fixedDeltaTime * fallTime).SetEase(Ease.OutBounce).SetUpdate(UpdateType.Fixed)
            .OnUpdate(() =>
            {
                if (transform.position.y <= jumpStartPos.y + 0.2f)
                {
                    anim.PlayAnim(CharacterAnimType.Bounce);
                    if (!sfx.IsPlaying())
                    {
                        sfx.Play(CharacterSfxType.FallDown);
                    }
                }
            })
            .OnComplete(() =>
            {
                if (hp < 0)
                {
                    OnDie();
                }
                else
                {
                    OnLie();
                }
            }).id = State.Fall + "" + Id;
    }

    // 死亡
    public void OnDie()
    {
        // Invincible and blinking while Dead. After downTime×2 (42) steps the lie pose plays at
        // half speed. After dieTime (120) more steps, a player with lives left spends one and
        // respawns, and anyone else is removed from CharacterManager.
        state = State.Dead;
        anim.PlayAnim(CharacterAnimType.Bounce);
        ToggleInvincible(true);
        Blink();
        transform.DOScale(1, Time.fixedDeltaTime * downTime * 2).OnComplete(() =>
        {
            anim.PlayAnimInSpeed(CharacterAnimType.Lie, 0.5f);
            transform.DOScale(1, Time.fixedDeltaTime * dieTime).OnComplete(() =>
            {
                if(player != null)
                {
                    if(player.life > 0)
                    {
                        player.life--;
                        Born();
                    }
                    else
                    {
                        CharacterManager.inst.RemoveMember(this);
                    }
                }
                else
                {
                    CharacterManager.inst.RemoveMember(this);
                }
            }).id = State.Dead + "" + Id;
        });
        // The opponent forgets this character if it was targeting it, and the killer's player gets
        // the exp of the last hit.
        if(opponent != null)
        {
            if(opponent.opponent == this)
            {
                opponent.opponent = null;
            }
            opponent.RefreshOpponent();
        }
        if(killer != null && killer.player != null)
        {
            killer.player.EXP += exp;
        }
    }

    // 倒地
    public void OnLie()
    {
        // Get-up timeline: downTime (21) steps in the bounce pose, lieTime (29) lying, then Squat
        // for squatTime (10) before Idle, 60 steps in all.
        state = State.Lie;
        anim.PlayAnim(CharacterAnimType.Bounce);
        transform.DOScale(1, Time.fixedDeltaTime * downTime).OnComplete(() =>
        {
            anim.PlayAnim(CharacterAnimType.Lie);
            transform.DOScale(1, Time.fixedDeltaTime * lieTime).OnComplete(() =>
            {
                Squat();
            }).id = State.Lie + "" + Id;
        });
    }
    
    // 蹲下
    public void Squat()
    {
        Cancel(State.AttackPre);
        state = State.Squat;
        anim.PlayAnim(CharacterAnimType.Squat);
        transform.DOScale(1, Time.fixedDeltaTime * squatTime).OnComplete(()=> 
        {
            Idle();
        }).id = State.Squat + "" + Id;
    }

    // 被抓住
    public bool OnGrab(AvatarController grabber)
    {
        // Records grabber as opponent before checking, whatever the outcome. Grounded states can
        // be grabbed. An already-grabbed character accepts only the same grabber again, which
        // ThrowOpponent relies on. Airborne, blown, lying, dead and the other remaining states
        // refuse.
        AvatarController prevGrabber = opponent;
        opponent = grabber;

        switch (state)
        {
            case State.Squat:
            case State.AttackPre:
            case State.Attack:
            case State.AttackRecover:
            case State.ComboRecover:
            case State.Catch:
            case State.Defend: // 防御时的人物暂定只会抵挡攻击，而非投技
            case State.Rest:
            case State.Idle:
            case State.Land:
            case State.Damaged:
                OnGrabbed();
                return true;
            case State.Walk:
                OnGrabbed();
                return true;
            case State.OnGrabbed:
                if(prevGrabber == grabber)
                {
                    OnGrabbed();
                    return true;
                }
                return false;
            default:
                return false;
        }
    }

    // 刷新对手面板
    public void RefreshOpponent()
    {
        if (player != null)
        {
            Hud.inst.RefreshOpponent(player.console);
        }
    }

    // 比对距离
    public CloseLevel GetCloseLevel(Vector3 pos)
    {
        // A character on another lane (IsClosedZ false) is OutRange; otherwise the first threshold
        // that holds wins. With the defaults, an x gap of 0.5 is Catch, 1.5 is Medium and 3.5 is
        // OutRange.
        if (IsClosedZ(pos.z))
        {
            float closeDist = Mathf.Abs(transform.position.x - pos.x);
            if (closeDist <= closeDistances[0])
            {
                return CloseLevel.Catch;
            }
            if (closeDist <= closeDistances[1])
            {
                return CloseLevel.Punch;
            }
            if (closeDist <= closeDistances[2])
            {
                return CloseLevel.Medium;
            }
            if (closeDist <= closeDistances[3])
            {
                return CloseLevel.Far;
            }
        }
        return CloseLevel.OutRange;
    }

    // 获取距离
    public float GetCloseDistance(CloseLevel closeLevel)
    {
        // Relies on the integer values of CloseLevel matching the indexes of closeDistances.
        // OutRange gives 0.
        return closeLevel != CloseLevel.OutRange ? closeDistances[(int)closeLevel] : 0;
    }

    // 发现敌人到敌人靠近时
    void OnTriggerEnter2D(Collider2D collider)
    {
        // Colliders on another lane are ignored entirely.
        if (!IsClosedZ(collider.transform.position.z))
        {
            return;
        }
        // Solid colliders are hits or items. A projectile from another shooter of another gang is
        // taken as a hit. An item counts only if it is not a weapon or is this character's
        // useWeapon. A barrier's hit from another gang is taken.
        if(!collider.isTrigger)
        {
            // 飞行体
            Projectile proj = collider.GetComponent<Projectile>();
            if (proj != null && proj.shooter != this && proj.gang != gang)
            {
                OnHit(proj);
                return;
            }
            // 道具
            Item item = collider.GetComponent<Item>();
            if (item != null)
            {
                if (item.weapon == WeaponType.None || item.weapon == useWeapon)
                {
                    collectableItem = item;
                    return;
                }
            }
            // 障碍
            Barrier barrier = collider.GetComponent<Barrier>();
            if (barrier != null && barrier.hit != null && barrier.hit.gang != gang)
            {
                OnHit(barrier.hit);
                return;
            }
        }
        else
        {
            // An enemy avatar's trigger collider starts an automatic grab when this character
            // walks into it facing it, has the catch skill and holds no one.
            AvatarController enemy = collider.gameObject.GetComponent<AvatarController>();
            if (enemy != null && enemy.gang != gang && state == State.Walk && IsFaceTarget(enemy.transform.position) && hasCatchSkill && !isCatchingOppo)
            {
                Grab(enemy);
            }
        }
    }
    void OnTriggerStay2D(Collider2D collider)
    {
        if (!IsClosedZ(collider.transform.position.z))
        {
            return;
        }
        // Sets collectableItem again on each physics step while an eligible item overlaps, so the
        // item comes back after another item's exit cleared it.
        if (!collider.isTrigger)
        {
            Item item = collider.GetComponent<Item>();
            if (item != null)
            {
                if (item.weapon == WeaponType.None || item.weapon == useWeapon)
                {
                    collectableItem = item;
                }
                return;
            }
        }
    }
    void OnTriggerExit2D(Collider2D collider)
    {
        // Any eligible item that leaves clears collectableItem, even when a different item was
        // stored.
        Item item = collider.GetComponent<Item>();
        if(item)
        {
            if (item.weapon == WeaponType.None || item.weapon == useWeapon)
            {
                collectableItem = null;
            }
            return;
        }
    }

    // 获得道具
    public void OnPickUpItem(Item item)
    {
        // An item with positive item.hp heals up to maxHp, or gives item.xp to the player when hp
        // is already full; for example, hp 60 of 64 with item.hp 10 ends at 64. Other items add
        // their xp, lives and continues to the player and equip a matching weapon.
        if(item.hp > 0)
        {
            if (hp < maxHp)
            {
                hp = Mathf.Clamp(hp + item.hp, 0, maxHp);
                if (player != null)
                {
                    Hud.inst.RefreshHp(player.console);
                }
            }
            else if(player != null)
            {
                player.EXP += item.xp;
            }
            sfx.Play(CharacterSfxType.Eat);
        }
        else
        {
            if(player != null)
            {
                player.EXP += item.xp;
                player.life += item.life;
                player.continueTime += item.continueTime;
                Hud.inst.RefreshPanel(player.console);
            }
            if (item.weapon != WeaponType.None && useWeapon == item.weapon)
            {
                OnEquipWeapon();
            }
            sfx.Play(CharacterSfxType.Pick);
        }
        // A pickup ends in a short squat, which then returns to idle.
        item.OnPicked();
        collectableItem = null;

        Squat();
    }

    // 装备武器
    public void OnEquipWeapon()
    {
        // Equipping while already armed drops the current weapon first.
        if (isHoldingWeapon)
        {
            DropWeapon(Random.value > 0.5f);
        }
        isHoldingWeapon = true;
    }

    // 升级
    public void OnLevelUp()
    {
        // Requires player. hp is refilled to the new maxHp.
        level = player.level;
        maxHp = player.GetLevel().maxHp;
        hp = maxHp;
        Hud.inst.RefreshPanel(player.console);
        Sfx.inst.Play(Sfx.inst.onLevelUp);
    }

    // 复活
    private void Born()
    {
        // Revival refills hp and restarts at y 4 in the Jump state, so Drop plays the fall pose
        // and descends to jumpStartPos.y. When fx is assigned, DoFlash then adds 3 seconds of
        // invincibility.
        hp = maxHp;
        Hud.inst.RefreshPanel(player.console);
        ToggleInvincible(false);
        Flash();
        transform.position = new Vector3(transform.position.x, 4, transform.position.z);
        state = State.Jump;
        Drop();
        CharacterManager.inst.HitAll(this, Gang.MadGear);
    }

    // 死亡状态下闪烁
    private void Blink()
    {
        StartCoroutine(DoBlink());
    }
    IEnumerator DoBlink()
    {
        // Toggles art visibility once per fixedDeltaTime while Dead, and leaves it visible once
        // the state changes, as it does after Born.
        while (state == State.Dead)
        {
            art.enabled = !art.enabled;
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
        art.enabled = true;
    }

    // 复活时闪光
    private void Flash()
    {
        if (fx != null)
        {
            StartCoroutine(DoFlash());
        }
    }
    IEnumerator DoFlash()
    {
        // Invincible for 3 seconds: timer adds fixedDeltaTime after each wait until it reaches 3.
        ToggleInvincible(true);
        fx.BeginTweening();
        float timer = 0;
        while (timer < 3)
        {
            yield return new WaitForSeconds(Time.fixedDeltaTime);
            timer += Time.fixedDeltaTime;
        }
        fx.StopTweening();
        ToggleInvincible(false);
    }
    
    // 设置无敌状态
    private void ToggleInvincible(bool isInvincible)
    {
        // Invincibility is only cld being disabled. Callers pair true and false around timed
        // actions, as in ThrowOpponent, OnDie and Born, and DoFlash.
        cld.enabled = !isInvincible;
    }

    // 转换调色板
    public void ChangePalette(Material newPalette)
    {
        art.material = newPalette;
    }
}
