using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's item counts, kept in the stackCount of the ItemDatabase's items. The counts the
/// items start with are the defaults a new game gets back.
/// </summary>
public class Inventory : MonoBehaviour
{
    public static Inventory instance;

    public float swordUpgradeDamage = 0.5f;     // extra melee damage per sword upgrade held

    private Dictionary<string, int> defaultCounts;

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

    void Start()
    {
        storeDefaults();
    }

    void storeDefaults()
    {
        if (defaultCounts != null || ItemDatabase.instance == null)
        {
            return;
        }
        defaultCounts = new Dictionary<string, int>();
        foreach (InventoryItem item in ItemDatabase.instance.items)
        {
            if (item != null)
            {
                defaultCounts[item.id] = item.stackCount;
            }
        }
    }

    public InventoryItem GetItem(string id)
    {
        if (ItemDatabase.instance == null)
        {
            return null;
        }
        return ItemDatabase.instance.GetItem(id);
    }

    public void SetItemCount(string id, int count)
    {
        storeDefaults();
        InventoryItem item = GetItem(id);
        if (item != null)
        {
            item.stackCount = count;
        }
        else
        {
            Debug.Log("Inventory: no item " + id);
        }
    }

    public void LoadDefaultValues()
    {
        storeDefaults();
        if (defaultCounts == null)
        {
            return;
        }
        foreach (KeyValuePair<string, int> d in defaultCounts)
        {
            GetItem(d.Key).stackCount = d.Value;
        }
    }

    /// <summary>
    /// Multiplier for melee damage: 1, plus swordUpgradeDamage for each "upgrade_sword" held.
    /// </summary>
    public static float GetMeleeDamageModifier()
    {
        if (instance == null)
        {
            return 1f;
        }
        InventoryItem upgrade = instance.GetItem("upgrade_sword");
        if (upgrade == null)
        {
            return 1f;
        }
        return 1f + upgrade.stackCount * instance.swordUpgradeDamage;
    }
}
