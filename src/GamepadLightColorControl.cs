/*
 * Drives one light color, shown through an optional debug image, by choosing each frame among
 * three sources in priority order: a timed hit or heal effect, a low-health pulse, and a
 * per-weapon base color. Static entry points reach the single live instance recorded in Awake.
 * storedColor keeps the last effect or low-health color so the base branch can fade back from it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;



public class GamepadLightColorControl : MonoBehaviour
{
	
	private static GamepadLightColorControl instance;
	
	Color baseColor;
	/// <summary>
	/// Blend weight from storedColor to baseColor; the effect and low-health branches reset it to
	/// 0, so the base color fades back in over about one second afterwards.
	/// </summary>
	float baseColorStrength = 0f;
	
	float lowHpFade = 0f;
	bool lowHpMode = false;
	
	float sinValue = 0f;
	
	public float lowHpPulseSpeed;
	
	public Color damageColor;
	
	Color calculatedColor;
	
	public Color swordColor;
	public Color daggerColor;
	public Color hammerColor;
	public Color umbrellaColor;
	public Color greatswordColor;
	
	public AnimationCurve hitCurve;
	
	public AnimationCurve healCurve;
	
	public Color healColor;
	
	public Image debugImage;
	
	Color effectColor;
	float effectMaxTime;
	float effectTime;
	
	AnimationCurve effectCurve;
	
	bool wasLowHp;
	
	Color storedColor;
	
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
	
	public void SetBaseColor(Color c)
	{
		StartCoroutine(lerpBaseColor(c));
	}
	
	/// <summary>
	/// Moves baseColor from its current value to c over 0.2 seconds of unscaled time, so the change
	/// still runs while the time scale is 0.
	/// </summary>
	IEnumerator lerpBaseColor(Color c)
	{
		// Lerped base color
		Color baseLerpStartColor = baseColor;
		float baseTransitionTimer = 0f;
		while (baseTransitionTimer < 1f)
		{
			baseTransitionTimer += Time.unscaledDeltaTime/0.2f;
			baseColor = Color.Lerp (baseLerpStartColor, c, baseTransitionTimer);
			yield return null;
		}
	}
	
	public void SetEffectColor(Color c, float maxTime, AnimationCurve curve=null)
	{
		effectColor = c;
		effectMaxTime = maxTime;
		// Resetting to 0 restarts the effect branch in Update, even if an effect is already
		// playing.
		effectTime = 0f;
		effectCurve = curve;
	}
	
	void Update () {
		
		
		if (PlayerGlobal.instance != null)
		{
			// Low health means exactly 1 health; lowHpFade is reset only on the frame this state
			// is entered, so the pulse ramps in again each time.
			if (PlayerGlobal.instance.GetHealth() == 1)
			{
				if (!wasLowHp)
				{
					wasLowHp = true;
					lowHpFade = 0f;
				}
				lowHpMode = true;
			}
			else
			{
				wasLowHp = false;
				
				lowHpMode = false;
			}
		}
		else
		{
			wasLowHp = false;
			
			lowHpMode = false;
		}
		
		// Damage effect color hijacks light
		if (effectTime < 1f)
		{
			// Stop base color
			baseColorStrength = 0f;
			
			// effectTime goes from 0 to 1 over effectMaxTime seconds of scaled time; GetHit's 1.5
			// advances it by about 0.67 per second.
			effectTime += Time.deltaTime/effectMaxTime;
			if (effectCurve == null)
            { 
				calculatedColor = Color.Lerp (Color.black, effectColor, effectTime);
			}
			else
			{
				calculatedColor = Color.Lerp (Color.black, effectColor, effectCurve.Evaluate(effectTime));
			}
			
			storedColor = calculatedColor;
		}
		// Low hp
		else if (lowHpMode)
		{
			// Approach low hp pulse
			if (lowHpFade < 1f)
			{
				lowHpFade += Time.deltaTime;
			}
			
			// Stop base color
			baseColorStrength = 0f;
			
			if (VignetteControl.instance != null)
			{
				// An intensity of 0.2 gives a range of 0.5, so at full fade the light sits halfway
				// from black to damageColor. Without a VignetteControl, last frame's color is
				// kept.
				float lowHpRange = VignetteControl.instance.GetIntensity()*2f+0.1f;

				calculatedColor = Color.Lerp(Color.black, damageColor, lowHpFade * lowHpRange);
			}
					
			storedColor = calculatedColor;
		}
		else
		{
			if (baseColorStrength < 1f)
			{
				baseColorStrength += Time.deltaTime;
			}
			
			// Color.Lerp clamps its weight, so once baseColorStrength passes 1 the output is just
			// baseColor.
			calculatedColor = Color.Lerp (storedColor, baseColor, baseColorStrength);
		}
		
		calculateLighting();
	}
	
	public static void GetHit()
	{
		if (instance != null)
		{
			instance.SetEffectColor(instance.damageColor, 1.5f, instance.hitCurve);
		}
	}
	public static void GetHealed()
	{
		if (instance != null)
		{
			instance.SetEffectColor(instance.healColor, 1.5f, instance.healCurve);
		}
	}
	
	void calculateLighting()
	{
		applyLightingColor(calculatedColor);
	}
	
	void applyLightingColor (Color c)
	{
		if (debugImage)
		{
			debugImage.color = c;
		}
	}
	
	public static void SetWeapon(string id)
	{
		if (instance != null)
		{
			// Ids not listed here leave the base color unchanged.
			switch(id)
			{
			case "sword":			
				instance.SetBaseColor(instance.swordColor);
				break;
			case "daggers":
				instance.SetBaseColor(instance.daggerColor);
				break;
			case "hammer":
				instance.SetBaseColor(instance.hammerColor);
				break;
			case "umbrella":
				instance.SetBaseColor(instance.umbrellaColor);
				break;
			case "sword_heavy":
				instance.SetBaseColor(instance.greatswordColor);
				break;
			}
		}
	}
}
