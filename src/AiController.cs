/*
 * Drives an AvatarController as a computer-controlled fighter. A coroutine calls Consider at
 * intervals set by the difficulty level, and Consider picks one action from the avatar's current
 * state, the range to its target and the hostile avatars nearby. With no target it idles and
 * searches the opposing gang by searchPrinciple. Walking runs in coroutines that step the avatar
 * each fixed timestep toward a point inside the road's band, then call back into Consider or
 * Wander. Skills are filtered by range and behavior type, then chosen by a principle fixed from
 * aiLevel at start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AiController : MonoBehaviour
{
    #region property
    /// <summary>
    /// The controlled avatar; every decision calls into it, and the Start loop ends once it is
    /// null.
    /// </summary>
    [SerializeField]
    private AvatarController avatar;
    public Strategy strategy;
    /// <summary>
    /// Set once in Start from aiLevel and not recomputed afterwards.
    /// </summary>
    private BehaviorPrinciple attackPrinciple;
    /// <summary>
    /// Used only by SearchTarget; a skill principle such as MoreDamage matches no case in GetTarget
    /// and yields the first candidate.
    /// </summary>
    public BehaviorPrinciple searchPrinciple;
    [HideInInspector]
    public AvatarController target;
    /// <summary>
    /// Indexes considerTimes, so it must stay within 0..3; values above 2 also allow a throw after
    /// a second-level combo.
    /// </summary>
    private int aiLevel = 1;
    /// <summary>
    /// Road limits from the stage: x is the upper bound and y the lower bound in Walk, GetPunchPos
    /// and GetSafeDistance.
    /// </summary>
    private Vector2 roadBorder = new Vector2();
    
    /// <summary>
    /// Rebuilt by RefreshThreat on every Consider: enemy-gang avatars within Far distance to the
    /// left or right.
    /// </summary>
    private List<AvatarController> closeTargets = new List<AvatarController>();

    private CloseLevel targetCloseLevel = CloseLevel.OutRange;

    private Vector3 targetWalkPos = new Vector3();
    private Direction dir = Direction.None;

    /// <summary>
    /// Wait per aiLevel counted in fixed steps; level 1 waits 60 × fixedDeltaTime, 1.2 s at Unity's
    /// default 0.02 s step.
    /// </summary>
    public int[] considerTimes = new int[]{ 100, 60, 30, 10 }; // fix framerate
    #endregion

    #region MonoBehaviour
    /// <summary>
    /// Reads the road limits and picks the skill principle before the first frame wait, then
    /// decides repeatedly; lower considerTimes entries make higher levels react faster.
    /// </summary>
    IEnumerator Start()
    {
        roadBorder = GameController.inst.currentStage.road.height;
        attackPrinciple = GetPrinciple();
        yield return 0;
        // A destroyed Unity object compares equal to null, so destroying the avatar stops this
        // loop.
        while (avatar != null)
        {
            Consider();
            yield return new WaitForSeconds(Time.fixedDeltaTime * considerTimes[aiLevel]);
        }
    }

    /// <summary>
    /// Makes one decision per call from the avatar's state; most branches issue a single avatar
    /// command and break, so later checks in a case run only when an earlier command reports
    /// failure.
    /// </summary>
    private void Consider()
    {
        // The search result is acted on at the next call, not in this one.
        if (target == null)
        {
            avatar.Idle();
            SearchTarget();
            return;
        }
        
        targetCloseLevel = avatar.GetCloseLevel(target.transform.position);
        bool isAtLeft = IsAtLeft(target);
        // Only the x gap counts: with a Catch distance of 1.0 the target must be within 0.5 on x,
        // whatever its depth.
        bool isTargetCatchable = Mathf.Abs(avatar.transform.position.x - target.transform.position.x) 
                                < avatar.GetCloseDistance(CloseLevel.Catch) * 0.5f;

        AttackType targetCloseAttack = avatar.GetCloseAttack(targetCloseLevel);

        int attackSkill = SelectSkill(targetCloseLevel, attackPrinciple, BehaviorType.Attack); // if -1 then no skill
        // Must run before the switch, because the throw branches read closeTargets.
        RefreshThreat();
        var closeTargetsWithoutTarget = new List<AvatarController>(closeTargets.ToArray());
        // Removing the held opponent aims the throw at another enemy; if none is left, GetTarget
        // returns null, IsAtLeft returns false and ThrowOpponent receives true.
        closeTargetsWithoutTarget.Remove(avatar.Opponent);
        switch (avatar.state)
        {
            case State.Idle:
                // While holding an opponent: throw if any other enemy is near, also throw after a
                // second-level combo above aiLevel 2, otherwise keep hitting the held one.
                if (avatar.isCatchingOppo)
                {
                    if(closeTargetsWithoutTarget.Count > 0)
                    {
                        avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    }
                    else if(avatar.comboLevel == ComboLevel.Second && aiLevel > 2)
                    {
                        avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    }
                    else
                    {
                        avatar.CatchAttack();
                    }
                    break;
                }

                // Out of range, a held hammer swings and a held shuriken is thrown from where the
                // avatar stands; otherwise it moves by Wander.
                if (targetCloseLevel == CloseLevel.OutRange)
                {         

                    if (avatar.isHoldingWeapon)
                    {
                        if (avatar.useWeapon == WeaponType.Hammer)
                        {
                            avatar.AttackPre(AttackType.Punch);
                            break;
                        }
                        if (avatar.useWeapon == WeaponType.Shuriken)
                        {
                            avatar.ThrowWeapon();
                            break;
                        }
                    }


                    Wander();
                    break;
                }

                // A skill for this range wins; if UseSkill returns false, the plain close attack
                // is tried instead.
                if (attackSkill >= 0 && UseSkill(attackSkill))
                {
                    break;
                }
                if (targetCloseAttack == AttackType.Punch)
                {
                    avatar.AttackPre(AttackType.Punch);
                }
                else if (targetCloseAttack == AttackType.JumpKick || targetCloseAttack == AttackType.JumpKnee)
                {
                    // isAtLeft is true when the target lies to the right, so the jump heads toward
                    // it.
                    Jump(isAtLeft);
                }
                else
                {
                    Wander();
                }
                break;
            // Same as Idle, except that when the close attack is neither a punch nor a jump,
            // nothing new is issued and the current walk continues.
            case State.Walk:
                if (avatar.isCatchingOppo)
                {
                    if (closeTargetsWithoutTarget.Count > 0)
                    {
                        avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    }
                    else if (avatar.comboLevel == ComboLevel.Second && aiLevel > 2)
                    {
                        avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    }
                    else
                    {
                        avatar.CatchAttack();
                    }
                    break;
                }


                if (targetCloseLevel == CloseLevel.OutRange)
                {

                    if (avatar.isHoldingWeapon)
                    {
                        if (avatar.useWeapon == WeaponType.Hammer)
                        {
                            avatar.AttackPre(AttackType.Punch);
                            break;
                        }
                        if (avatar.useWeapon == WeaponType.Shuriken)
                        {
                            avatar.ThrowWeapon();
                            break;
                        }
                    }


                    Wander();
                    break;
                }

                if (attackSkill >= 0 && UseSkill(attackSkill))
                {
                    break;
                }

                if (targetCloseAttack == AttackType.Punch)
                {
                    avatar.AttackPre(AttackType.Punch);
                }
                else if (targetCloseAttack == AttackType.JumpKick 
                        || targetCloseAttack == AttackType.JumpKnee)
                {
                    Jump(isAtLeft);
                }
                break;
            case State.Jump:
                // A held opponent in the air becomes a drop crash; at Medium range a jump attack is
                // tried, otherwise the avatar flips toward the target, as a knee when catchable.
                if (avatar.isCatchingOppo)
                {
                    avatar.DropCrash();
                    break;
                }

                if (targetCloseLevel == CloseLevel.Medium)
                {
                    if (avatar.JumpAttack(isTargetCatchable))
                    {
                        break;
                    }

                    break;
                }
                // isTargetCatchable becomes the knee flag, which Flip turns into a Down input.
                Flip(isTargetCatchable, isAtLeft);
                break;
            case State.Jump_Flip:
                // Always attacks from a flip; the knee flag is set when the target is catchable or
                // the range calls for JumpKnee.
                if (isTargetCatchable || targetCloseAttack == AttackType.JumpKnee)
                {
                    avatar.JumpAttack(true);
                }
                else
                {
                    avatar.JumpAttack(false);
                }
                break;
            case State.Drop:
                // Below a drop height of 1.75, no attack is attempted while falling.
                if (avatar.GetDropHeight() > 1.75f)
                {
                    if (isTargetCatchable || targetCloseAttack == AttackType.JumpKnee)
                    {
                        avatar.JumpAttack(true);
                    }
                    else
                    {
                        avatar.JumpAttack(false);
                    }
                }
                break;
            case State.Land:
                break;
            case State.AttackPre:
                // A close, attacking target is answered with a rolling attack first; at Far or out
                // of range a held weapon is thrown instead.
                if (IsTakingTargetThreat())
                {
                    if(avatar.RollingAttack())
                    {
                        break;
                    }
                }
                if (targetCloseLevel == CloseLevel.OutRange || targetCloseLevel == CloseLevel.Far)
                {
                    if(avatar.ThrowWeapon())
                    {
                        break;
                    }
                }
                break;
            case State.Attack:
                if (IsTakingTargetThreat())
                {
                    if (avatar.RollingAttack())
                    {
                        break;
                    }

                }
                break;
            case State.AttackRecover:
                if(IsTakingTargetThreat())
                {
                    if(avatar.RollingAttack())
                    {
                        break;
                    }

                }
                // Chains punches until ComboLevel.Second and then starts the combo; this relies on
                // ComboLevel's ordering.
                if (targetCloseAttack == AttackType.Punch)
                {
                    if (avatar.comboLevel < ComboLevel.Second)
                    {
                        avatar.Attack();
                    }
                    else
                    {
                        avatar.AttackPre(AttackType.Combo);
                    }
                }
                break;
            case State.ComboRecover:
                if (IsTakingTargetThreat())
                {
                    if (avatar.RollingAttack())
                    {
                        break;
                    }
                }
                // After a combo, any nearby enemy draws a throw; otherwise a punch-range target
                // gets the final attack.
                if (closeTargets.Count > 0)
                {
                    avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    break;
                }
                if (targetCloseAttack == AttackType.Punch)
                {
                    avatar.AttackPre(AttackType.Final);
                }
                break;
            case State.Catch:
                if (IsTakingTargetThreat())
                {
                    if (avatar.RollingAttack())
                    {
                        break;
                    }
                }
                // Same throw rules as holding an opponent in Idle, but checked after the
                // rolling-attack escape.
                if (closeTargetsWithoutTarget.Count > 0)
                {
                    avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                    break;
                }

                if (avatar.comboLevel == ComboLevel.Second && aiLevel > 2)
                {
                    avatar.ThrowOpponent(!IsAtLeft(GetTarget(BehaviorPrinciple.Nearest, closeTargetsWithoutTarget)));
                }
                else
                {
                    avatar.CatchAttack();
                }
                break;
            case State.SpecialSkill:
                break;
            case State.Damaged:
                if (IsTakingTargetThreat())
                {
                    if (avatar.RollingAttack())
                    {
                        break;
                    }
                }
                break;
        }
    }

    /// <summary>
    /// True only when the target is at Medium or Punch range and in an offensive state, rolling move
    /// and throw included; it reads targetCloseLevel, so Consider must set that first.
    /// </summary>
    private bool IsTakingTargetThreat()
    {
        if (targetCloseLevel == CloseLevel.Medium || targetCloseLevel == CloseLevel.Punch)
        {
            if (target.state == State.AttackPre
                || target.state == State.Attack
                || target.state == State.Catch
                || target.state == State.Catch_Attack
                || target.state == State.FinalAttack
                || target.state == State.Jump_Attack
                || target.state == State.SpecialSkill
                || target.state == State.RollingAttack

                || target.state == State.Rolling_Move
                || target.state == State.Throw)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when this avatar has the smaller x, that is, the enemy is to its right; a null enemy
    /// gives false.
    /// </summary>
    private bool IsAtLeft(AvatarController enemy)
    {
        if (enemy != null)
        {
            return avatar.transform.position.x < enemy.transform.position.x;
        }
        return false;
    }
    #endregion

    #region target
    /// <summary>
    /// Justice hunts MadGear, MadGear hunts Justice and any other gang hunts MetroCity; an empty
    /// gang leaves target null, so the next Consider searches again.
    /// </summary>
    private void SearchTarget()
    {
        List<AvatarController> enemies = new List<AvatarController>();
        if (avatar.gang == Gang.Justice)
        {
            enemies.AddRange(CharacterManager.inst.GetGang(Gang.MadGear).ToArray());
        }
        else if (avatar.gang == Gang.MadGear)
        {
            enemies.AddRange(CharacterManager.inst.GetGang(Gang.Justice).ToArray());
        }
        else
        {
            enemies.AddRange(CharacterManager.inst.GetGang(Gang.MetroCity).ToArray());
        }

        target = GetTarget(searchPrinciple, enemies);
    }

    /// <summary>
    /// Casts left and right from this object's position, each ray Far distance long, so only
    /// colliders crossing that horizontal line are found; one avatar can be hit by both rays or
    /// several colliders, hence the Contains check. Hits without an AvatarController, and same-gang
    /// avatars including itself, are skipped.
    /// </summary>
    private List<AvatarController> RefreshThreat()
    {
        closeTargets = new List<AvatarController>();
        List<RaycastHit2D> raycasts = new List<RaycastHit2D>();
        raycasts.AddRange(Physics2D.RaycastAll(transform.position, Vector2.left
                                                        , avatar.GetCloseDistance(CloseLevel.Far)));
        raycasts.AddRange(Physics2D.RaycastAll(transform.position, Vector2.right
                                                            , avatar.GetCloseDistance(CloseLevel.Far)));
        foreach(RaycastHit2D raycast in raycasts)
        {
            AvatarController finding = raycast.transform.GetComponent<AvatarController>();
            if (finding != null)
            {
                if (finding.gang != avatar.gang)
                {
                    if (!closeTargets.Contains(finding))
                    {
                        closeTargets.Add(finding);
                    }
                }
            }
        }

        return closeTargets;
    }

    /// <summary>
    /// Linear scan that defaults to the first candidate; comparisons are strict, so ties keep the
    /// earlier entry. Nearest and LowLife start from the maximum, Furthest and HighLife from zero,
    /// and unhandled principles return targets[0].
    /// </summary>
    private AvatarController GetTarget(BehaviorPrinciple principle, List<AvatarController> targets)
    {
        if (targets.Count == 0)
        {
            return null;
        }

        AvatarController target = targets[0];
        float distance = 0f;
        int hp = 0;
        switch (principle)
        {
            case BehaviorPrinciple.Nearest:
                distance = float.MaxValue;
                break;
            case BehaviorPrinciple.LowLife:
                hp = int.MaxValue;
                break;
            case BehaviorPrinciple.Random:
                // The integer Range excludes its upper bound, so the index stays within
                // 0..Count-1.
                return targets[Random.Range(0, targets.Count)];
            default:
                break;
        }
        
        foreach (AvatarController enemy in targets)
        {
            float thisDistance = Vector3.Distance(enemy.transform.position, avatar.transform.position);
            switch (principle)
            {
                case BehaviorPrinciple.Nearest:
                    if (thisDistance < distance)     
                    {
                        distance = thisDistance;
                        target = enemy;
                    }
                    break;
                case BehaviorPrinciple.Furthest:
                    if (thisDistance > distance)
                    {
                        distance = thisDistance;
                        target = enemy;
                    }
                    break;
                case BehaviorPrinciple.LowLife:
                    if (enemy.hp < hp)
                    {
                        hp = enemy.hp;
                        target = enemy;
                    }
                    break;
                case BehaviorPrinciple.HighLife:
                    if (enemy.hp > hp)
                    {
                        hp = enemy.hp;
                        target = enemy;
                    }
                    break;
            }
        }

        return target;
    }
    #endregion

    #region behaviors
    private void Wait(int waitTime, System.Action onWaitOver)
    {
        StartCoroutine(DoWait(waitTime, onWaitOver));
    }

    /// <summary>
    /// Idles the avatar, then waits waitTime fixed steps before calling back.
    /// </summary>
    private IEnumerator DoWait(int waitTime, System.Action onWaitOver)
    {
        avatar.Idle();
        yield return new WaitForSeconds(waitTime * Time.fixedDeltaTime);
        if (onWaitOver != null)
        {
            onWaitOver();
        }
    }

    /// <summary>
    /// Random behaviors
    /// </summary>
    private void Wander()
    {
        // Splits into roughly equal thirds: approach to punch range, walk around to the far side
        // of the target, or retreat to a safe distance and wander again on arrival.
        float random = Random.value;
        if (random < 0.33f)
        {
            // look at enemy change walk to punch
            WalkToPunch();     
        }
        else if (random < 0.66f)
        {
            WalkAround();
        }
        else
        {
            WalkToSafeDistance(() => Wander());
        }
    }

    /// <summary>
    /// look at enemy change walk to punch
    /// </summary>
    private void WalkToPunch(bool isForward = true)
    {
        // Needs a non-null target; Consider calls Wander only after checking it, and arrival
        // triggers a fresh Consider.
        WalkTo(GetPunchPos(target.transform.position, avatar.GetCloseDistance(CloseLevel.Punch), isForward), Consider);
    }

    /// <summary>
    /// A horizontal move is issued when the gap exceeds one frame step (walkSpeed ×
    /// fixedDeltaTime), a vertical one when it exceeds 0.75 of a step and the road limit allows it;
    /// the vertical direction is returned in preference. With walkSpeed 5 and a 0.02 s step, x gaps
    /// under 0.1 and y gaps under 0.075 count as reached, and reaching both idles the avatar.
    /// </summary>
    private Direction Walk(Vector3 pos)
    {
        Direction dirX = Direction.None;
        float moveStep = avatar.walkSpeed * Time.fixedDeltaTime;
        if (pos.x > avatar.transform.position.x + moveStep)
        {
            dirX = Direction.Right;
        }
        else if (pos.x < avatar.transform.position.x - moveStep)
        {
            dirX = Direction.Left;
        }
        if (dirX != Direction.None)
        {
            avatar.Walk(dirX);
        }

        Direction dirZ = Direction.None;
        if (pos.y > avatar.transform.position.y + moveStep * .75f)
        {
            if(avatar.transform.position.y < roadBorder.x)
            {
                dirZ = Direction.Up;                
            }
        }
        else if (pos.y < avatar.transform.position.y - moveStep * .75f)
        {
            if (avatar.transform.position.y > roadBorder.y)
            {
                dirZ = Direction.Down;
            }
        }
        if (dirZ != Direction.None)
        {
            avatar.Walk(dirZ);
            return dirZ;
        }

        if (dirX == Direction.None && dirZ == Direction.None)
        {
            avatar.Idle();
            return Direction.None;
        }
        return dirX;
    }

    /// <summary>
    /// A walk starts only from Idle; in any other state just the position is recorded and onArrived
    /// is never called.
    /// </summary>
    private void WalkTo(Vector3 pos, System.Action onArrived = null)
    { 
        targetWalkPos = pos;
        if (avatar.state == State.Idle)
        {
            StartCoroutine(DoWalk(pos, onArrived));
        }
    }

    /// <summary>
    /// Stops within two frame steps of the point; if after a step the state is no longer Walk (hit,
    /// attack, or Walk having idled at a road limit), the coroutine ends without calling onArrived.
    /// </summary>
    private IEnumerator DoWalk(Vector3 pos, System.Action onArrived = null)
    {
        while (Vector3.Distance(avatar.transform.position, pos) > avatar.walkSpeed * Time.fixedDeltaTime * 2f)
        {
            dir = Walk(pos);
            // The avatar keeps facing the target while moving, even when walking away.
            if (target != null)
            {
                avatar.Face(target.transform.position);
            }
            yield return new WaitForSeconds(Time.fixedDeltaTime);

            if (avatar.state != State.Walk)
            {
                yield break;
            }
        }
        
        avatar.Idle();
        if (onArrived != null)
        {
            onArrived();
        }
    }

    private void WalkAround()
    {
        Vector3 pos = new Vector3();
        // When the target is to the right the offset is positive, so the goal lies past the target
        // on its far side.
        float dir = (IsAtLeft(target) ? 0.5f : -0.5f) * avatar.walkSpeed;
        // The depth goal is the road edge opposite the target's z half, 0.1 inside the limit; y
        // and z are both set to it.
        if (target.transform.position.z > Mathf.Lerp(roadBorder.x, roadBorder.y, 0.5f))
        {
            pos = new Vector3(target.transform.position.x + dir, roadBorder.y + .1f, roadBorder.y + .1f);
        }
        else
        {
            pos = new Vector3(target.transform.position.x + dir, roadBorder.x - .1f, roadBorder.x - .1f);
        }
        WalkTo(pos, () =>{ 
                        Wander();
                    });
    }

    /// <summary>
    /// Keeps the avatar on its current side of the target at a random gap between the Medium and
    /// Far distances, for example 2 to 4 units if those are 2 and 4, at a random depth within the
    /// road.
    /// </summary>
    private Vector3 GetSafeDistance()
    {
        float nearDistance = avatar.GetCloseDistance(CloseLevel.Medium);
        float farDistance = avatar.GetCloseDistance(CloseLevel.Far);
        float z = Random.Range(roadBorder.y, roadBorder.x);
        float distance = Random.Range(nearDistance, farDistance);
        if (IsAtLeft(target))
        {
            return new Vector3(target.transform.position.x - distance, z, z);
        }
        return new Vector3(target.transform.position.x + distance, z, z);
    }

    /// <summary>
    /// Clamps depth into the road and stands one frame step inside punch reach on the avatar's
    /// side: target x 10, avatar x 5, reach 1.5, step 0.1 gives x 8.6; isForward false mirrors it
    /// to 11.4.
    /// </summary>
    private Vector3 GetPunchPos(Vector3 targetPos, float punchLength, bool isForward = true)
    {
        float setZ = Mathf.Clamp(targetPos.z, roadBorder.y, roadBorder.x);
        targetPos = new Vector3(targetPos.x, setZ, setZ);
        if (targetPos.x > avatar.transform.position.x)
        {
            return targetPos - Vector3.right * (punchLength - avatar.walkSpeed * Time.fixedDeltaTime) * (isForward ? 1 : -1);
        }
        return targetPos + Vector3.right * (punchLength - avatar.walkSpeed * Time.fixedDeltaTime) * (isForward ? 1 : -1);
    }

    private void WalkToSafeDistance(System.Action onArrive = null)
    {
        WalkTo(GetSafeDistance(), onArrive);
    }
    #endregion

    #region skills
    /// <summary>
    /// Takes the skills listed for this range and keeps those whose AI type list contains the
    /// requested behavior.
    /// </summary>
    private List<int> GetSkill(CloseLevel closeLevel, BehaviorType type = BehaviorType.Attack)
    {
        List<int> inBehaviorSkills = new List<int>();
        List<int> closeSkills = avatar.GetCloseSkill(closeLevel);
        if (closeSkills.Count > 0)
        {
            foreach(int skillId in closeSkills)
            {
                if (avatar.GetSkill(skillId).typeDescForAi.Contains(type))
                {
                    inBehaviorSkills.Add(skillId);
                }
            }
        }
        return inBehaviorSkills;
    }

    /// <summary>
    /// MoreDamage keeps the highest projectile damage and LessDamage the lowest, with strict
    /// comparison keeping the first on ties; other principles pick uniformly at random; -1 means no
    /// candidate.
    /// </summary>
    private int SelectSkill(CloseLevel closeLevel, BehaviorPrinciple principle, BehaviorType type = BehaviorType.Attack)
    {
        List<int> inBehaviorSkills = GetSkill(closeLevel, type);
        if (inBehaviorSkills.Count == 0)
        {
            return -1;
        }

        int skillId = inBehaviorSkills[0];
        if (principle == BehaviorPrinciple.MoreDamage
            || principle == BehaviorPrinciple.LessDamage)
        {
            int damage = 0;
            if (principle == BehaviorPrinciple.LessDamage)
            {
                damage = int.MaxValue;
            }
            foreach (int id in inBehaviorSkills)
            {
                Skill skill = avatar.GetSkill(id);
                if (principle == BehaviorPrinciple.MoreDamage)
                {
                    if (skill.proj.GetDamage() > damage)
                    {
                        damage = skill.proj.GetDamage();
                        skillId = id;
                    }
                }
                else
                {
                    if (skill.proj.GetDamage() < damage)
                    {
                        damage = skill.proj.GetDamage();
                        skillId = id;
                    }
                }
            }
            return skillId;
        }

        // if its not greater or less damage
        int index = Random.Range(0, inBehaviorSkills.Count);
        return inBehaviorSkills[index];
    }

    /// <summary>
    /// Its result decides whether Consider stops or falls back to a plain attack.
    /// </summary>
    public bool UseSkill(int skillId)
    {
        return avatar.UseSkill(skillId);
    }

    /// <summary>
    /// internal avatar methods
    /// </summary>
    #region avatar methods
    private void Jump(bool isJumpToRight)
    {
        // Only the horizontal direction is set; the vertical input is Direction.None.
        avatar.Jump(Direction.None, isJumpToRight ? Direction.Right : Direction.Left);
    }

    private void Flip(bool isKnee, bool isFlipToRight)
    {
        // The knee flag is passed as a Down vertical input alongside the horizontal direction.
        avatar.Flip(isKnee ? Direction.Down : Direction.None, isFlipToRight ? Direction.Right : Direction.Left);
    }
    #endregion
    #endregion

    #region public methods
    #endregion

    #region private methods
    /// <summary>
    /// Level 0 prefers weak skills, level 1 picks at random and higher levels prefer the most
    /// damaging.
    /// </summary>
    private BehaviorPrinciple GetPrinciple()
    {
        if (aiLevel == 0)
        {
            return BehaviorPrinciple.LessDamage;
        }
        if (aiLevel == 1)
        {
            return BehaviorPrinciple.Random;

        }
        return BehaviorPrinciple.MoreDamage;
    }
    #endregion
}
