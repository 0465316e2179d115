/*
 * Bundles one loadout's light, heavy, roll and hookshot attacks with the weapon models and
 * coordinates them. Start records the main model's scale, applies the upgrade when the inventory
 * holds at least one "upgrade_sword", tints the model with the light attack's color and sets the
 * weapon sound state. UpdateVisuals is called with bone transforms to keep the models attached to
 * the character, and ShowWeapons toggles their visibility. The class also reports whether any
 * attack is still slashing, replaces itself with a ragdoll when the weapon breaks off, and counts
 * hits separately for the umbrella and for other weapons.
 */
using UnityEngine;

public class WeaponAttackReferences : MonoBehaviour
{
	public enum WalkType {  Normal, Heavy  }

	public _Weapon lightAttack;
	public _Weapon heavyAttack;
	public _Weapon rollAttack;
	public _Weapon hookshotAttack;
	public bool showWeapons;
	public WalkType walk;

	[Header("Plunge Settings")]
	public float plungeOffset;

	[Header("Visuals")]
	public GameObject mainWeaponModel;
	public GameObject offhandWeaponModel;
	public GameObject ragdollPrefab;
	public string wwiseWeaponType = "Sword";
	protected bool upgraded;
	/// <summary>
	/// Captured in Start so that SetUpgraded always scales from the unmodified size; SetUpgraded
	/// must run after Start, because before that this is Vector3.zero and would collapse the model.
	/// </summary>
	private Vector3 coreModelScale;

	public bool IsDualWield()
	{
		return offhandWeaponModel != null;
	}

	void Start()
	{
		// This must happen before SetUpgraded below, which reads the stored scale.
		coreModelScale = mainWeaponModel.transform.localScale;

		if (Inventory.instance)
		{
			InventoryItem sword = Inventory.instance.GetItem("upgrade_sword");
			if (sword && sword.stackCount > 0)
			{
				SetUpgraded();
			}
		}

		if (lightAttack)
			SetModelColor(lightAttack.color);

		SoundEngine.SetState("Weapon", wwiseWeaponType);
	}

	public void SetUpgraded()
	{
		upgraded = true;
		if (lightAttack) lightAttack.SetUpgraded();
		if (heavyAttack) heavyAttack.SetUpgraded();
		if (rollAttack) rollAttack.SetUpgraded();
		// Scale (1,1,1) becomes (1.4,1.1,1.2); because the result is derived from coreModelScale,
		// repeated calls do not compound.
		mainWeaponModel.transform.localScale = new Vector3(coreModelScale.x * 1.4f, coreModelScale.y * 1.1f, coreModelScale.z * 1.2f);
	}

	public void UpdateVisuals(Transform mainBone, Transform offhandBone)
	{
		// Unlike Start, this assumes lightAttack is assigned.
		lightAttack.SetHeavy(walk == WalkType.Heavy);

		if (mainWeaponModel)
		{
			mainWeaponModel.transform.position = mainBone.position;
			mainWeaponModel.transform.rotation = mainBone.rotation;
			// The offhand model is only placed when a main model exists.
			if (offhandWeaponModel)
			{
				offhandWeaponModel.transform.position = offhandBone.position;
				offhandWeaponModel.transform.rotation = offhandBone.rotation;
			}
		}
	}

	public void SetModelColor(Color c)
	{
		MeshRenderer[] mrs = mainWeaponModel.GetComponentsInChildren<MeshRenderer>();
		foreach (MeshRenderer mr in mrs)
		{
			// Only the first material of each child renderer is tinted.
			mr.materials[0].SetColor("_GlowColor", c);
		}
	}

	/// <summary>
	/// Passing false hides the models only when showWeapons is off, so that flag keeps them visible
	/// at all times.
	/// </summary>
	public void ShowWeapons(bool value)
	{
		if (value)
		{
			setWeaponsOn(true);
		}
		else
		{
			if (showWeapons)
			{
				setWeaponsOn(true);
			}
			else
			{
				setWeaponsOn(false);
			}
		}
	}

	private void setWeaponsOn(bool value)
	{
		mainWeaponModel.SetActive(value);
		if (offhandWeaponModel)
		{
			offhandWeaponModel.SetActive(value);
		}
	}

	public bool CanFinishSlash()
	{
		// lightAttack is required here, while the heavy and roll attacks are optional; the
		// hookshot attack is not checked.
		if (lightAttack.IsSlashActive() || (heavyAttack && heavyAttack.IsSlashActive()) || (rollAttack && rollAttack.IsSlashActive()))
			return false;

		return true;
	}

	public void BecomeRagdoll(Vector3 dir)
	{
		if (ragdollPrefab)
		{
			GameObject g = Instantiate(ragdollPrefab, mainWeaponModel.transform.position, mainWeaponModel.transform.rotation);
			if (g)
			{
				Rigidbody rb = g.GetComponent<Rigidbody>();
				// Assumes the prefab has a Rigidbody; a dir of (3,0,0) gives a velocity of
				// (3,5,0).
				rb.velocity = dir + Vector3.up * 5f;
			}
		}
		// The weapon object is destroyed even when no ragdoll prefab is set.
		Destroy(gameObject);

	}

	public float GetPlungingDamage()
	{
		if (lightAttack)
		{
			// A baseDamage of 10 with a modifier of 1.5 gives 30; without a light attack the
			// result is a flat 1.
			return lightAttack.baseDamage * Inventory.GetMeleeDamageModifier() * 2;
		}
		return 1f;
	}

    public void DidDamageWithWeapon()
    {
        // The counter key is chosen by the sound type string, not by the weapon class.
        if (wwiseWeaponType == ("Umbrella"))
        {
            GameSave.GetSaveData().IncreaseCountKey("slash_counter_umb", 1);
        }
        else
        {
            GameSave.GetSaveData().IncreaseCountKey("slash_counter_non_umb", 1);
        }
    }
}
