using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The enchants equipped in the enchant slots. Each one raises melee damage by damageBonus, and a
/// heavy slam calls up each enchant's effect (its item's prefab) at the slam.
/// </summary>
public class EnchantController : MonoBehaviour
{
    public static EnchantController instance;

    public float damageBonus = 0.25f;       // share of the damage added per equipped enchant

    private Dictionary<int, InventoryItem> enchants = new Dictionary<int, InventoryItem>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// A null item empties the slot. An enchant is worn in one slot only: it leaves any other.
    /// </summary>
    public void SetEnchant(int slotId, InventoryItem enchantItem)
    {
        if (enchantItem == null)
        {
            enchants.Remove(slotId);
        }
        else
        {
            foreach (int s in new List<int>(enchants.Keys))
            {
                if (enchants[s] == enchantItem)
                {
                    enchants.Remove(s);
                }
            }
            enchants[slotId] = enchantItem;
        }
        Debug.Log("EnchantController slot " + slotId + ": " + (enchantItem == null ? "empty" : enchantItem.id));
    }

    public float DamageModifier(float damage)
    {
        return damage * (1f + damageBonus * enchants.Count);
    }

    /// <summary>
    /// Spawns each enchant's effect at p; an effect with a SlamImpact hits for d within radius r.
    /// </summary>
    public void ActiveHeavyAbility(Vector3 p, float d, float r)
    {
        foreach (InventoryItem item in enchants.Values)
        {
            if (item && item.prefab)
            {
                GameObject g = Instantiate(item.prefab, p, Quaternion.identity);
                SlamImpact slam = g.GetComponent<SlamImpact>();
                if (slam)
                {
                    slam.radius = r;
                    slam.AoeDamageCast(d, 0);
                }
            }
        }
    }
}
