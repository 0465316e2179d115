/*
 * Publishes the arrow energy bar as a static instance while it exists.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIArrowEnergyBar : UIEnergyBar
{
	public static UIArrowEnergyBar instance;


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
}
