/*
 * Keeps the player's equipped item per slot and passes weapons to the WeaponControl (right hand)
 * and WeaponOffhandControl (left hand) components on the same GameObject. Start equips "sword" and
 * "arrow" without saving when those components report nothing. LoadWeaponChoices restores ids from
 * the save data and falls back to the same defaults. Setting a weapon by id looks it up in
 * ItemDatabase and, when save is true, writes its id back to the save data. Enchants are handed to
 * EnchantController by slot number.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerEquipment : MonoBehaviour
{
    public static PlayerEquipment instance;


	/// <summary>
	/// Holds the last item set for each slot; only SetWeapon and the item overload of
	/// SetLeftHandWeapon write here, so GetItemInSlot returns null for a slot never set.
	/// </summary>
	private Dictionary<PlayerEquipSlot, InventoryItem> equipmentList = new Dictionary<PlayerEquipSlot, InventoryItem>();

	private WeaponControl rightHand;
	private WeaponOffhandControl leftHand;

	public enum PlayerEquipSlot
	{
		None,
		LeftHand,
		LeftHandAlt,
		RightHand,
		RightHandAlt,
		Enchant1,
		Enchant2,
		Enchant3,
		Enchant4
	}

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

	// Use this for initialization
	void Start()
	{
		// Cached here, but the setters fetch these again when still null, since they can be called
		// before Start has run.
		rightHand = GetComponent<WeaponControl>();
		leftHand = GetComponent<WeaponOffhandControl>();

		if (GetRightHandWeapon() == null)
		{
			SetRightHandWeapon("sword", false);
		}
		if (GetLeftHandWeapon() == null)
		{
			SetLeftHandWeapon("arrow", false, false);
		}
	}

	public void LoadWeaponChoices()
	{
		string currentWeaponId = GameSave.GetSaveData().GetWeaponId();
		Debug.Log("GAMESAVE Load weapon choices: " + currentWeaponId);
		// An empty saved id falls back to the default; both hands are set with save true, so the
		// chosen ids are written back to the save data.
		if (currentWeaponId != "")
		{
			SetRightHandWeapon(currentWeaponId, true);
		}
		else
		{
			SetRightHandWeapon("sword", true);
		}

		string currentArrowId = GameSave.GetSaveData().GetArrowId();
		if (currentArrowId != "")
		{
			SetLeftHandWeapon(currentArrowId, false, true);
		}
		else
		{
			SetLeftHandWeapon("arrow", false, true);
		}
	}

	public void SetRightHandWeapon(string weaponId, bool save = true)
	{
		var item = ItemDatabase.instance.GetItem(weaponId);
		if (item != null)
		{
			SetWeapon(PlayerEquipSlot.RightHand, item);
			Debug.Log("SetWeapon ID: " + weaponId);
			GamepadLightColorControl.SetWeapon(weaponId);

			if (save && item)
			{
				GameSave.GetSaveData().weaponId = item.id;
			}
		}
		else
		{
			Debug.Log("SetWeapon NULL: " + weaponId);
		}
	}

	void FixedUpdate()
	{
	}

	// ENCHANTS
	public void SetEnchant(PlayerEquipSlot slot, InventoryItem enchantItem)
	{
		// Only writes a log line and changes no state.
		Debug.Log("LEGACY");
	}

	/// <summary>
	/// When an item is given, unequipOldSlot runs for it first; the slot number and the item, which
	/// may be null, then go to EnchantController.
	/// </summary>
	public void SetEnchant(int slotId, InventoryItem enchantItem)
	{
        if (enchantItem != null)
        {
			unequipOldSlot(enchantItem);
        }
		Debug.Log("SET ENCHANT: " + enchantItem);

		EnchantController.instance.SetEnchant(slotId, enchantItem);
	}


	private void unequipOldSlot(InventoryItem i)
	{
		if (enchantEquippedInSlot(i, PlayerEquipSlot.Enchant1) == true)
		{
			SetEnchant(PlayerEquipSlot.Enchant1, null);
		}
		if (enchantEquippedInSlot(i, PlayerEquipSlot.Enchant2) == true)
		{
			SetEnchant(PlayerEquipSlot.Enchant2, null);
		}
		if (enchantEquippedInSlot(i, PlayerEquipSlot.Enchant3) == true)
		{
			SetEnchant(PlayerEquipSlot.Enchant3, null);
		}
		if (enchantEquippedInSlot(i, PlayerEquipSlot.Enchant4) == true)
		{
			SetEnchant(PlayerEquipSlot.Enchant4, null);
		}
	}

	private bool enchantEquipped(InventoryItem i)
	{
		if (
		enchantEquippedInSlot(i, PlayerEquipSlot.Enchant1) == true ||
		enchantEquippedInSlot(i, PlayerEquipSlot.Enchant2) == true ||
		enchantEquippedInSlot(i, PlayerEquipSlot.Enchant3) == true ||
		enchantEquippedInSlot(i, PlayerEquipSlot.Enchant4) == true)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// True only when the slot has an entry equal to the given item under ==.
	/// </summary>
	private bool enchantEquippedInSlot(InventoryItem i,PlayerEquipSlot slot)
    {
		return (equipmentList.ContainsKey(slot) && equipmentList[slot] == i);
	}
	// ARROWS/OFFHAND

	public void SetLeftHandWeapon(string weaponId, bool secondary = false, bool save = true)
	{
		// An id missing from ItemDatabase only logs and changes nothing.
		var item = ItemDatabase.instance.GetItem(weaponId);
		if (item != null)
		{
			Debug.Log("SetArrow ID: " + weaponId);
			SetLeftHandWeapon(item, false);
			if (save && item)
			{
				GameSave.GetSaveData().arrowId = item.id;
			}
		}
		else
		{
			Debug.Log("SetArrow NULL ID: " + weaponId);
		}
	}

	/// <summary>
	/// weaponItem must not be null, since its id is read before any check; the item is always
	/// recorded under the LeftHand slot.
	/// </summary>
	public void SetLeftHandWeapon(InventoryItem weaponItem, bool secondary = false)
	{
		Debug.Log("SET LEFT/OFFHAND HAND WEAPON: " + weaponItem.id);
		if (leftHand == null)
		{
			leftHand = GetComponent<WeaponOffhandControl>();
		}

		leftHand.SetWeapon(weaponItem);

		if (equipmentList.ContainsKey(PlayerEquipSlot.LeftHand))
		{
			equipmentList[PlayerEquipSlot.LeftHand] = weaponItem;
		}
		else
		{
			equipmentList.Add(PlayerEquipSlot.LeftHand, weaponItem);
		}

	}

	/// <summary>
	/// Records the item under the given slot, then sends it to the right-hand component for
	/// EquipRightHand items or to the offhand component for EquipLeftHand items; other types are
	/// only recorded. item must not be null.
	/// </summary>
	public void SetWeapon(PlayerEquipSlot slot, InventoryItem item)
	{
		if (equipmentList.ContainsKey(slot))
		{
			equipmentList[slot] = item;
		}
		else
		{
			equipmentList.Add(slot, item);
		}

		if (item.itemType == InventoryItem.Type.EquipRightHand)
		{
			if (rightHand == null)
			{
				rightHand = GetComponent<WeaponControl>();
			}
			rightHand.SetWeapon(slot, item);
		}
		else if (item.itemType == InventoryItem.Type.EquipLeftHand)
		{
			if (leftHand == null)
			{
				leftHand = GetComponent<WeaponOffhandControl>();
			}
			leftHand.SetWeapon(item);
		}

	}

	/// <summary>
	/// Returns null until the right-hand component has been cached.
	/// </summary>
	public InventoryItem GetRightHandWeapon()
	{
		if (rightHand)
		{
			return (rightHand.GetCurrentWeaponitem());
		}
		else { return null; }
	}
	public InventoryItem GetLeftHandWeapon()
	{
		if (leftHand)
		{
			return (leftHand.GetCurrentWeaponitem());
		}
		else { return null; }
	}

	public InventoryItem GetItemInSlot(PlayerEquipSlot type)
	{
		Debug.Log("GetItemInSlot: " + type);
		if (equipmentList.ContainsKey(type))
		{
			return equipmentList[type];
		}
		else { return null; }
	}

	/// <summary>
	/// Needs the offhand component to be cached first, by Start or by a left-hand setter.
	/// </summary>
	public Color GetArrowColor()
	{
		return leftHand.GetCurrentWeaponColor();
	}
}
