using UnityEngine;

/// <summary>
/// All inventory items of the game, looked up by id.
/// </summary>
public class ItemDatabase : MonoBehaviour
{
    public static ItemDatabase instance;

    public InventoryItem[] items;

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

    public InventoryItem GetItem(string id)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i] != null && items[i].id == id)
            {
                return items[i];
            }
        }
        return null;
    }
}
