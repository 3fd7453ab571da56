/*
 * Supplies pickup prefabs. Weapon pickups come from weapons, indexed by WeaponType, and no weapon
 * gives null. All other pickups come from items, indexed by ItemType, so both arrays must follow
 * their enum order.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{
    public static ItemManager inst;
    public Item[] items;
    public Item[] weapons;

    void Awake()
    {
        inst = this;
    }

    public Item GetItem(ItemType type, WeaponType weapon)
    {
        if (type == ItemType.Weapon)
        {
            if (weapon != WeaponType.None)
            {
                return weapons[(int)weapon];
            }
            return null;
        }
        return items[(int)type];
    }
}
