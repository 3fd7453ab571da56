/*
 * A pickup on the road that keeps its z equal to its y for depth checks. Picking it up destroys it
 * at once. Dropping it disables its collider, makes it blink, and removes it when the blink ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Item : Unit
{
    public ItemType type;
    public int hp;
    public int xp;
    public int life;
    public int continueTime;
    public WeaponType weapon;
    public int strength = -1;
    int blinkTime = 60;

    void Start()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);
    }

    public void OnPicked()
    {
        Destroy(gameObject);
    }

    public void OnDropped()
    {
        cld.enabled = false;
        Blink();
        // The lifetime matches the blink, 60 fixed steps: with a 0.02 step that is 60 × 0.02 = 1.2
        // seconds.
        Destroy(gameObject, blinkTime * Time.fixedDeltaTime);
    }

    void Blink()
    {
        StartCoroutine(DoBlink());
    }

    IEnumerator DoBlink()
    {
        int timer = 0;
        while (timer < blinkTime)
        {
            // Visibility toggles once per step.
            art.enabled = !art.enabled;
            timer++;
            yield return new WaitForSeconds(Time.fixedDeltaTime);
        }
    }

    public void Flash()
    {
    }
}
