/*
 * A breakable obstacle that can slide left across the stage. It plays its sound once when it first
 * enters the camera view. When a projectile from another gang hits it at a nearby depth, it breaks
 * and spawns a random pickup. Its z is kept equal to its y, so the depth check in IsClosedZ
 * compares rows on the road.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Barrier : Unit
{
    public float speed = 0;
    [SerializeField] AudioSource aus;
    [SerializeField] AudioClip onBreakSfx;
    [SerializeField] DebrisVfx breakVfx;
    public Projectile hit;
    bool isInScreenBorder;

    IEnumerator Start()
    {
        InitBorder();
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);
        // Each step moves by speed times the fixed step and then waits that long. OnBreak sets
        // speed to 0, which ends the loop.
        while (speed != 0)
        {
            transform.Translate(Vector3.left * speed * Time.fixedDeltaTime);
            transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);
            yield return new WaitForSeconds(Time.fixedDeltaTime);

            // The flag limits the sound to the first step inside the screen border that InitBorder
            // captured.
            if (!isInScreenBorder && IsInScreen())
            {
                isInScreenBorder = true;
                aus.Play();
            }
        }
        yield return null;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Colliders more than closedZ away in depth are ignored, so projectiles on another row
        // pass by.
        if (!IsClosedZ(collision.collider.transform.position.z))
        {
            return;
        }
        var other = collision.collider.GetComponent<Projectile>();
        if (other != null && other.gang != gang)
        {
            other.ShowVfx(transform.position);
            // The argument is true when the projectile is to the right of the barrier.
            OnBreak(other.transform.position.x > transform.position.x);
            var weaponSlot = 0;
            if (other.shooter != null && other.shooter.useWeapon != WeaponType.None)
            {
                weaponSlot = 1;
            }
            // Random.Range with ints excludes its maximum. The result is 0 to 7 normally, and 0 to
            // 8 only when the shooter holds a weapon, whose type is then passed to GetItem.
            var brokenItem = (ItemType)UnityEngine.Random.Range(0, (int)ItemType.Weapon + weaponSlot);
            var shooterWeapon = other.shooter != null ? other.shooter.useWeapon : WeaponType.None;
            Instantiate(ItemManager.inst.GetItem(brokenItem, shooterWeapon), transform.position, Quaternion.identity);
        }
    }

    void OnBreak(bool isLeft)
    {
        speed = 0;
        art.enabled = false;
        aus.PlayOneShot(onBreakSfx);
        // Disabling the collider stops further hits, so each barrier drops one item.
        cld.enabled = false;
        breakVfx.transform.parent = null;
        breakVfx.gameObject.SetActive(true);
        breakVfx.Release(isLeft);
        Destroy(breakVfx.gameObject, 3);
        Destroy(gameObject, 3);
    }
}
