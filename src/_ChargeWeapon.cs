/*
 * A hold-to-charge weapon. While input is held, Charge is called each fixed step: the first call
 * starts the charge animation, and every call raises chargedPower toward 1, brightens the mesh
 * glow and light, and steers look IK. FixedUpdate notices when Charge was not called since the
 * last tick and calls Release, which resets the visuals, fires Attack with the input lock
 * bypassed, calls impact with twice the power, and keeps the power in storedCharge for applyDamage
 * until finishSlash clears it. Cancel resets the same state without attacking.
 */
using UnityEngine;


public class _ChargeWeapon : _Weapon
{
	
	public float chargeTime = 2f;
	public float minimumChargePower = 0.5f;
	public float chargePhysicsPullInfluence = 0.5f;
	public GameObject weaponModel;
	public AnimationCurve cameraZoomCurve;

	public Light chargeLight;

	/// <summary>
	/// The fraction of a full charge, clamped to the range 0 to 1.
	/// </summary>
	private float chargedPower;
	/// <summary>
	/// Set by every Charge call and cleared by each FixedUpdate, which is how FixedUpdate detects
	/// that the hold has ended; holdingCharge persists across the hold.
	/// </summary>
	private bool chargeHeld;
	private bool holdingCharge;

	private MeshRenderer[] mesh;
	private AILookAtIK lookIk;
	protected bool fullyCharged;

	/// <summary>
	/// Keeps the released charge for applyDamage, because Release zeroes chargedPower right after
	/// attacking.
	/// </summary>
	private float storedCharge = 0;

	void Start()
	{
		CameraMovementControl cam = CameraMovementControl.instance;
		lookIk = PlayerGlobal.instance.playerVisuals.GetComponentInChildren<AILookAtIK>();

		biggerScale = 1;
		if (rollSlash) attackName = "RollAttack";
		// The hookshot clears attackName even when rollSlash has set it.
		if (debugId == "hookshot") attackName = "";
	}

	void OnDestroy()
	{
		// A charge in progress means the player may be stuck in the charge pose, so idle is
		// forced.
		if (chargedPower > 0)
		{
			Debug.Log("Weapon removed, reset charged anim");
			if (PlayerGlobal.instance)
				PlayerGlobal.instance.PlayAnimTrigger("forceidle");
		}
	}

	protected virtual void startChargeAnim()
	{
		animRoot.SetTrigger("charge_attack");
	}
	public override void ForceSlashInstant()
	{
		base.ForceSlashInstant();
		Charge();
		// Charge starts the hold, and then the power is fixed at half and released at once, so the
		// forced slash always behaves as a half charge.
		chargedPower = 0.50f;
		holdingCharge = false;
		Release();
		Debug.Log("HOOKSLASH");
	}

	public override void VisualSlash(bool playSound = true)
	{
		base.VisualSlash(playSound);
		if (debugId == "hookshot")
			SoundEngine.Event("HookShotSlash", gameObject);
	}

	public override void Charge()
	{
		// These setup steps run only on the first call of a hold.
		if (!holdingCharge)
		{
			if (lightSource != null)
				for (int i = 0; i < lightSource.Length; i++)
				{
					lightSource[i].color = color;
				}
			// Returning here skips the whole call, so no charge starts while input is locked.
			if (inputLock.Locked())
				return;

			animRoot.SetInteger("weapon_type", (int)type);
			chargedPower = 0;
			startChargeAnim();
			animationControl.SetBool("chargeattack", true);
			animationControl.SetBool("slash", false);
			animationControl.SetBool("full_charge", true);
			//Play manually here due to the controller being used to update charging
			if (debugId != "hookshot")
				SoundEngine.Event("HeavyAttackCharge", gameObject);

			fullyCharged = false;
		}
		setSlashActive();

		//weird spinning
		if (chargedPower < chargeTime * 0.2f && !mouseHeavySlash)
		{
			control.RotateToDirection();
		}
		lookAtDirection();
		chargeHeld = true;
		holdingCharge = true;

		// With a fixedDeltaTime of 0.02 and a chargeTime of 2, each call adds 0.01, so a full
		// charge takes 100 calls.
		chargedPower += Time.fixedDeltaTime / chargeTime;
		if (chargedPower > 1)
			chargedPower = 1;

		// The lock is renewed on every call, which keeps other attacks blocked for the whole hold.
		inputLock.Lock(slashTime);

		if (animRoot && weaponModel)
		{
			mesh = weaponModel.GetComponentsInChildren<MeshRenderer>();
		}
		float glowPower = chargedPower;
		// At a charge of 0.5 the glow is 5+0.5×15=12.5; at full charge it jumps to 5+2.5×15=42.5,
		// and the fully charged sound plays once per hold.
		if (glowPower >= 1)
		{
			glowPower = 2.5f;
			if (!fullyCharged)
			{
				fullyCharged = true;
				SoundEngine.Event("HeavyAttackFullyCharged", gameObject);
			}
		}
		if (mesh != null)
			for (int i = 0; i < mesh.Length; i++)
			{
				if (mesh[i] != null
					&& mesh[i].materials != null && mesh[i].materials.Length > 0
					&& mesh[i].materials[0] != null)
					mesh[i].materials[0].SetFloat("_Glow", 5f + glowPower * 15f);
			}



		chargeLightSource();
	}

	protected override void setNoCharge()
    {

	}

	private void chargeLightSource()
	{
		if(chargeLight)
		{
			chargeLight.enabled = true;
			chargeLight.intensity = chargedPower * 0.90f;
		}
	}
	private void lookAtDirection()
	{
		Vector3 d = playerControl.GetInputVector();
		// Input shorter than 0.1 leaves the IK unchanged; otherwise the target is 1 unit up and 4
		// units along the input, weighted by the charge.
		if (d.magnitude > 0.1f)
		{
			if(lookIk == null)
				lookIk = PlayerGlobal.instance.GetComponentInChildren<AILookAtIK>();

			lookIk.LookAt(transform.position+Vector3.up + d.normalized * 4f, chargedPower);
		}
	}

	public override bool IsCharging()
	{
		// True only during the early part of a hold, for example while chargedPower is below a
		// minimumChargePower of 0.5.
		return holdingCharge && chargedPower < minimumChargePower;
	}
	public override bool IsHoldingCharge()
	{
		return holdingCharge;
	}

	protected override void FixedUpdate()
	{
		base.FixedUpdate();

		// If Charge ran since the last tick, the flag is consumed; if it did not run while a hold
		// was active, the hold has ended and the charge is released.
		if (chargeHeld)
		{
			chargeHeld = false;
		}
		else
		{
			if (holdingCharge)
			{
				holdingCharge = false;
				Release();
			}
		}
	}

	protected override float getSlashPower()
	{
		// With an influence of 0.5, no charge gives half of slashPower and a full charge gives all
		// of it.
		return slashPower * (1 - chargePhysicsPullInfluence + chargePhysicsPullInfluence*chargedPower);
	}

	void Release()
	{
		if(chargeLight)
			chargeLight.enabled = false;
		if (mesh != null)
		for (int i = 0; i < mesh.Length; i++)
		{
			if(mesh[i] != null && mesh[i].materials != null && mesh[i].materials[0] != null)
				mesh[i].materials[0].SetFloat("_Glow", 5f );
		}

		animRoot.SetBool("charge_attack", false);
		// The lock is bypassed because Charge kept input locked, and sound is off because the
		// release sound plays separately below.
		Attack(true,false);
		lookIk.LookAt(transform.position + Vector3.up, 0);

		if (debugId != "hookshot")
			SoundEngine.Event("HeavyAttackRelease", gameObject);
		
		// This must come before chargedPower is zeroed; a full charge gives an impact of 2.
		impact(chargedPower*2);
		fullyCharged = false;

		storedCharge = chargedPower;
		chargedPower = 0;
	}

	public override void Cancel(bool forceCancel = false)
	{
		if (chargeLight)
			chargeLight.enabled = false;
		if(mesh != null)
		for (int i = 0; i < mesh.Length; i++)
		{
			mesh[i].materials[0].SetFloat("_Glow", 5f);
		}

		animRoot.SetBool("charge_attack", false);

		lookIk.LookAt(transform.position + Vector3.up, 0);
		fullyCharged = false;
		// Clearing both flags keeps the next FixedUpdate from treating the cancel as a release.
		holdingCharge = chargeHeld = false;
		chargedPower = 0;
	}

    protected override bool applyDamage(Damageable dmg, Vector3 impactPos)
    {
        float damageTotal = baseDamage*Inventory.GetMeleeDamageModifier();
		// A release at full charge multiplies damage by 1.5, so a baseDamage of 10 with a modifier
		// of 1 gives 15 before the enchant modifier.
		if(storedCharge >= 1)
        {
			damageTotal *= 1.5f;
        }
		if(EnchantController.instance)
		{
			damageTotal = EnchantController.instance.DamageModifier(damageTotal); 
		}
        return dmg.ReceiveDamage(damageTotal, poiseDamage, transform.position, impactPos, Damageable.DamageType.Standard);
    }

	protected override void finishSlash(bool forceFinish = false)
	{
		base.finishSlash(forceFinish);
		storedCharge = 0;
	}

}
