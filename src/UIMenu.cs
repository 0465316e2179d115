/*
 * Defines an inventory item component that holds per-item data, and a base menu that subclasses
 * extend for cursor handling and context help text. The menu caches the dialogue language and
 * compares it with the current one on Start and on every FixedUpdate. When the language changes,
 * the menu swaps fonts and fetches the last context text again by its id, so the help panel
 * follows the language. Enabling or disabling the menu shows or hides the 3D UI when showUI3D is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Pathfinding;

[System.Serializable]
public class InventoryItem : MonoBehaviour
{
    // Data
    public string id;                           // ID of the inventory item (common for all instances)
    public Type itemType;                          // Type: Collectable, Consumable, Equip, etc...
    // Instances
    public int stackCount;                      // Number of stacked instances for the current item
    public int maxStack = 99;                     // 1 for unique items, maybe more for others.
    public Sprite uiImage;                        // image
    public int currencyCost;                      // cost in currency
    public string specialItemRequirement;       // item that must be acquired first
    // Unique
    public GameObject prefab;                   // For instantiating specific inventory items

    public bool unlocked = true;
    public string description;

    public string GetItemName()
    {
        // Returns a lookup key built from the id, not display text; an id of "sword" gives
        // "sword_name".
        return this.id + "_name";
    }

    public string GetItemDescription()
    {
        return this.id + "_desc";
    }

    public virtual void Use()
    {

    }

    public bool IsUnique()
    {
        // Only a stack limit of exactly one marks an item as unique; the default of 99 does not.
        return (maxStack == 1);
    }
    public enum Type { Collectable, Consumable, EquipRightHand, EquipLeftHand, Enchant };
}

public class UIMenu : UIObject
{
    public ContextSensitiveMenu contextData;
    public bool showUI3D = false;   // show the 3D UI in the world

    public UISelectionCursor cursor;

    private DialogueManager.Language currentLanguage;

    protected override void Start()
    {
        base.Start();
        this.checkLanguage();
    }

    protected virtual void Awake()
    {
        this.UpdateCursor();
    }

    protected void checkLanguage()
    {
        DialogueManager.Language currentLanguage = DialogueManager.GetCurrentLanguage();

        // The cached field starts at the enum's default value, so if that is already the active
        // language the first check changes nothing.
        if (currentLanguage != this.currentLanguage)
        {
            if (this.itemInfoTextArea)
            {
                this.itemInfoTextArea.font = DialogueManager.GetCurrentFont();
            }

            if (this.itemNameTextArea)
            {
                this.itemNameTextArea.font = DialogueManager.GetCurrentFont();
            }

            this.currentLanguage = currentLanguage;

            // Replaying the last context id reads its lines again in the new language, so the help
            // text does not stay in the old one.
            if (this.lastContextIdUsed != "")
            {
                this.populateContextData(this.lastContextIdUsed);
            }
        }
    }

    protected override void FixedUpdate()
    {
        this.checkLanguage();
        base.FixedUpdate();
        this.UpdateCursor();
    }

    protected virtual void UpdateCursor()
    {
    }

    protected virtual void OnEnable()
    {
        if (this.showUI3D)
            Ui3D.Show(true);
    }

    protected virtual void OnDisable()
    {
        if (this.showUI3D)
            Ui3D.Show(false);
    }

    private string lastContextIdUsed;

    protected virtual void populateContextData(string strId)
    {
        if (this.contextData)
        {
            // The id is stored before the lookup, so a later language change replays it even when
            // this lookup fails.
            this.lastContextIdUsed = strId;
            string[] tokens = DialogueManager.GetLines(strId);
            // When no lines come back, the error is logged and the existing text is left as it
            // was.
            if (tokens == null || tokens.Length == 0)
            {
                Debug.Log("Error: " + strId);
                return;
            }

            string strDescription = "";
            // Lines are joined with no separator, so any spacing must already be in the lines.
            for (int i = 0; i < tokens.Length; i++)
            {
                strDescription += tokens[i];
            }

            this.contextData.UpdateText(strDescription);
        }
    }

    public virtual void Close(string id, bool value)
    {
    }
}
