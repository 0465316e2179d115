/*
 * Sends the heavy enchant effect straight to the weapon's enchant, and does nothing when no
 * enchant is set.
 */
using UnityEngine;


public class Weapon_HammerSwing : _Weapon
{
	
    public override void HeavyEnchantEffect(Vector3 p, float d, float r)
    {
		if(weaponEnchant)
		{
			weaponEnchant.ActiveHeavyAbility(p, d, r);
		}
    }

}
