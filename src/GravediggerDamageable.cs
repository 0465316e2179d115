/*
 * Acts as an unkillable tutorial dummy that waits for the player to land a specific attack type,
 * then triggers the matching cutscene, closes its prompt and stops the player.
 */
using PixelCrushers.DialogueSystem;
using PixelCrushers.DialogueSystem.Wrappers;
using UnityEngine;

public class GravediggerDamageable : DamageableCharacter
{
	public Cutscene slashDoneCutscene;
	public Cutscene heavyDoneCutscene;
	public Cutscene rollDoneCutscene;
	public Text3DAreaTriggered tutPromptHeavy;
	public Text3DAreaTriggered tutPromptRoll;

	bool didMelee;
	bool didHeavy;
	bool didRoll;
	
	bool waitForMelee = false;
	bool waitForHeavy = false;
	bool waitForRoll = false;

	void OnDestroy()
	{
		Debug.Log("GRAVEDIGGER DESTROY: " + transform.position);
	}

	protected override void Start ()
	{
		base.Start();
		waitForMelee = true;
	}

	/// <summary>
	/// The wait flags are set by the WaitFor methods, usually from cutscenes or triggers, and each
	/// is cleared on the first hit that satisfies it.
	/// </summary>
	public override bool ReceiveDamage(float dmg, float poiseDmg, Vector3 originPos, Vector3 hitPos, Damageable.DamageType type = Damageable.DamageType.Standard, float hitForce = 1f)
	{
		// Health is reset before the base damage runs, so normal hits never bring it down.
		SetHealth(999);

		if(PlayerGlobal.instance)
		{
			// Heavy is checked before roll, and roll before melee, so one hit completes at most
			// one step and a heavy hit counts as heavy even while a plain melee is also awaited.
			if(waitForHeavy == true && PlayerGlobal.instance.IsDoingHeavyAttack())
			{
				didHeavy = true;
				waitForHeavy = false; 
				if(heavyDoneCutscene)
					heavyDoneCutscene.Trigger();
				if(tutPromptHeavy)
					tutPromptHeavy.End();
				PlayerGlobal.instance.SetVelocity(Vector3.zero);
			}
			else if(waitForRoll == true && PlayerGlobal.instance.IsDoingRollingAttack())
			{
				didRoll = true;
				waitForRoll = false; 
				if(rollDoneCutscene)
					rollDoneCutscene.Trigger();
				if(tutPromptRoll)
					tutPromptRoll.End();
				PlayerGlobal.instance.SetVelocity(Vector3.zero);
			}
			else if(waitForMelee == true)
			{
				waitForMelee = false;
				if(slashDoneCutscene)
					slashDoneCutscene.Trigger();				
				PlayerGlobal.instance.SetVelocity(Vector3.zero);
			}			
		}

		return base.ReceiveDamage(dmg, poiseDmg, originPos, hitPos, type, hitForce);
	}

	public void WaitForMelee()
	{
		waitForMelee = true;
	}

	/// <summary>
	/// Only arms once heavy has not yet been completed, and shows the heavy prompt.
	/// </summary>
	public void WaitForHeavy()
	{
		if(!didHeavy)
		{
			Debug.Log("Wait For Heavy");
			waitForHeavy = true;
			if(tutPromptHeavy)
				tutPromptHeavy.Trigger();
		}
	}

	/// <summary>
	/// Skips both the didHeavy check and the prompt, so it can re-arm the heavy step.
	/// </summary>
	public void WaitForHeavyNoPrompt()
	{
		Debug.Log("Wait For Heavy No Prompt");
		waitForHeavy = true;
	}

	public void WaitForRoll()
	{
		if(!didRoll)
		{
			waitForRoll = true;
			if(tutPromptRoll)
				tutPromptRoll.Trigger();
		}
	}

	public void Anim_StepWalk()
	{
		SoundEngine.Event("GravediggerWalkStep", gameObject);
	}
}
