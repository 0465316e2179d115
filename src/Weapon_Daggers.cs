/*
 * A _Weapon subclass with no members, so daggers use the base attack behaviour unchanged.
 */
using UnityEngine;


public class Weapon_Daggers : _Weapon
{
	

}
