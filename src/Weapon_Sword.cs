/*
 * Adds nothing to _Weapon and serves as the base type for the overhead variants.
 */
using UnityEngine;


public class Weapon_Sword : _Weapon
{
	
	

}
