/*
 * Flies, times, flips and retires one projectile fired by an AvatarController. Start stores the
 * right-facing local position and collider offset and mirrors them for the left, which FlipX
 * depends on. Enable starts DOTween tweens tagged with the object's instance ID, and Recycle or
 * Destruct kill every tween under that tag. A hit-once projectile touching another shooter's
 * projectile makes that one show its blocked effect and end.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


public class Projectile : Unit {
    [HideInInspector]
    public AvatarController shooter;
    public float speed;
    public Vector2 dir;
    
    public bool isBlow;
    public bool isLow;
    public bool isBlowHigh;
    public bool hasCombo;
    public bool isBloody;
    public bool isIndefendable;
    
    [SerializeField] private Animator anim;
    [SerializeField] private SpriteRenderer hitVfx;
    [SerializeField] private GameObject[] debris;
    [SerializeField] private SpriteRenderer blockedVfx;
    [SerializeField] private AudioSource aus;
    [SerializeField] private int damage = 10;
    [SerializeField] private int levelExtraDamage = 1;

    public int exp = 1;
    public bool isOnlyHitOnce;
    public bool isDestruct;
    public bool isDestructOnInvisible = true;
    /// <summary>
    /// Lifetime in fixed-update ticks. Zero or below, as with the default -1, means Enable sets no
    /// timed end.
    /// </summary>
    public int life = -1;
    public List<BehaviorType> typeDescForAi;
    
    // transform
    private Vector3 startPos;
    private Vector3 rightPos;
    private Vector3 leftPos;
    private Vector2 rightCldPos;
    private Vector2 leftCldPos;
    
    
    private void Start() {
        rightCldPos = cld.offset;
        leftCldPos = new Vector2(-rightCldPos.x, rightCldPos.y);
        rightPos = transform.localPosition;
        leftPos = new Vector3(-rightPos.x, rightPos.y, rightPos.z);
        startPos = rightPos;
    }

    public void Enable() {
        cld.enabled = true;

        if (life > 0) {
            // Scaling to 1 serves as a timer here, since the scale is unchanged if already 1. With
            // life 50 and a 0.02 s fixed step, it ends after 1 s.
            transform.DOScale(1.0f, life * Time.fixedDeltaTime).OnComplete(() => {
                if (isDestruct) {
                    Destruct(false);
                }
                else {
                    Recycle();
                }
            }).SetId(gameObject.GetInstanceID());
        }
        if (speed > 0) {
            // The distance is Screen.width over speed, truncated to whole ticks. For example,
            // width 1920 and speed 8 give 240 ticks, a target of dir*1920 reached after 240 steps,
            // which is speed units per tick.
            int halfTime = (int) (Screen.width / speed);
            transform.DOLocalMove(dir * speed * halfTime, Time.fixedDeltaTime * halfTime, false).SetId(gameObject.GetInstanceID());
        }

        if (art != null) {
            art.enabled = true;
        }
        if (aus != null) {
            aus.Play();
        }
    }

    public void Face(bool isLeft) {
        if (art != null) {
            art.flipX = isLeft;
        }
    }

    private void OnBecameInvisible() {
        if (isDestructOnInvisible && gameObject.activeInHierarchy) {
            Destruct(false);
        }
    }

    public void OnCollided() {
        if (isOnlyHitOnce) {
            if (isDestruct) {
                Destruct(true);
            }
            else {
                Recycle();
            }
        }
    }

    public void Destruct(bool isCollided) {
        cld.enabled = false;
        
        // Passing false kills the tweens without completing them, so Enable's lifetime callback
        // cannot fire after destruction.
        DOTween.Kill(gameObject.GetInstanceID(), false);
        foreach (GameObject o in debris) {
            // Unparenting keeps the debris alive when this object is destroyed.
            o.transform.parent = null;
            o.SetActive(true);
        }
        
        if (anim != null && isCollided) {
            anim.Play(ProjectileAnim.Die + string.Empty);
            // Destroy waits for the clip at index 1 of the controller.
            AnimationClip clip = anim.runtimeAnimatorController.animationClips[1];
            Destroy(gameObject, clip.length);
        }
        else {
            Destroy(gameObject);
        }
    }

    public void Recycle() {
        cld.enabled = false;
        
        DOTween.Kill(gameObject.GetInstanceID(), false);
        // The object stays alive at the start position FlipX last chose, ready for another Enable.
        transform.localPosition = startPos;

        if (art != null) {
            art.enabled = false;
        }
    }

    private void OnBlocked() {
        if (blockedVfx != null) {
            Vector2 offset = new Vector2(-0.5f, 0.75f);
            int downTime = 22;
            int weaponDropDownTime = 16;
            float blockedY = transform.position.y;
            // Once detached, the effect keeps moving after this projectile is recycled or
            // destroyed.
            blockedVfx.transform.parent = null;
            blockedVfx.transform.position = transform.position;
            blockedVfx.flipX = art.flipX;
            blockedVfx.gameObject.SetActive(true);
            // The effect rises 3 units over 22 ticks, then over 16 ticks drops to the shooter's
            // height, or to the block height if there is no shooter. Across all 38 ticks it drifts
            // 1 unit left, or right when art is flipped.
            blockedVfx.transform.DOMoveY(transform.position.y + offset.y * 4, downTime * Time.fixedDeltaTime).OnComplete(() => {
                blockedVfx.transform.DOMoveY(shooter != null ? shooter.transform.position.y : blockedY, weaponDropDownTime * Time.fixedDeltaTime).SetEase(Ease.InQuad).OnComplete(() => {
                    if (shooter != null && shooter.useWeapon != WeaponType.None) {
                        Item weapon = Instantiate(ItemManager.inst.GetItem(ItemType.Weapon, shooter.useWeapon), blockedVfx.transform.position, Quaternion.identity);
                        weapon.OnDropped();
                    }
                    blockedVfx.gameObject.SetActive(false);
                    // Unity's overloaded equality treats a destroyed object as null. In that case
                    // the effect is destroyed too; otherwise it is reattached for reuse.
                    if (this != null) {
                        blockedVfx.transform.position = transform.position + Vector3.up * 0.5f;
                        blockedVfx.transform.parent = transform;
                    }
                    else {
                        Destroy(blockedVfx.gameObject);
                    }
                });
            });
            blockedVfx.transform.DOMoveX(transform.position.x + offset.x * (art.flipX ? -2 : 2), (downTime + weaponDropDownTime) * Time.fixedDeltaTime).SetEase(Ease.Linear);
        }
        // A block counts as a collision, so hit-once projectiles end here.
        OnCollided();
    }

    public void IgnoreShooter() {
        if (shooter != null) {
            ToggleIgnore(shooter.cld, true);
        }
    }

    public void ToggleIgnore(Collider2D targetCld, bool ignore) {
        Physics2D.IgnoreCollision(cld, targetCld, ignore);
    }

    public void FlipX(bool isFaceLeft) {
        if (isFaceLeft) {
            startPos = leftPos;
            cld.offset = leftCldPos;
        }
        else {
            startPos = rightPos;
            cld.offset = rightCldPos;
        }
        transform.localPosition = startPos;
    }

    public bool HasHitVfx() {
        return hitVfx != null;
    }
    
    public void ShowVfx(Vector3 targetPos) {
        if (HasHitVfx()) {
            hitVfx.transform.position = targetPos + Vector3.up * 0.5f;
            hitVfx.enabled = true;
            hitVfx.transform.DOScale(1.0f, 3 * Time.fixedDeltaTime).OnComplete(() => {
                hitVfx.enabled = false;
            });
        }
    }

    public int GetDamage() {
        if (shooter != null) {
            // With base 10, extra 1 and shooter level 3, damage is 13.
            return damage + shooter.level * levelExtraDamage;
        }
        return damage;
    }

    private void OnCollisionEnter2D(Collision2D collision) {
        if (!IsClosedZ(collision.collider.transform.position.z)) {
            return;
        }
        Projectile target = collision.collider.GetComponent<Projectile>();
        if (target != null) {
            // Projectiles from the same shooter never block each other, but a projectile with no
            // shooter always counts as foreign.
            if (target.shooter != shooter || target.shooter == null) {
                if (isOnlyHitOnce) {
                    target.OnBlocked();
                }
            }
        }
    }
}
