/*
 * Bullet that plays optional sound events when fired and when destroyed, and shakes the screen for
 * as long as it exists.
 */
using UnityEngine;
using DG.Tweening;

public class ShockwaveBullet : Bullet
{
	GroundSensor gSensor;
	public string wwiseEventId;
	public string wwiseEventIdDestroy;
	protected override void Start()
	{
		base.Start();
		gSensor = GetComponent<GroundSensor>();
	}

	public override void Shoot(Vector3 dir, float power = 1)
	{
		base.Shoot(dir, power);
		if(wwiseEventId != "")
		{
			SoundEngine.Event(wwiseEventId, gameObject);	
		}
	}

	void OnDestroy()
	{
		if(wwiseEventIdDestroy != "")
		{
			SoundEngine.Event(wwiseEventIdDestroy, gameObject);	
		}
	}

	protected override void FixedUpdate ()
	{	
		base.FixedUpdate();

		// Called every physics step, so the shake is renewed continuously while the bullet is
		// alive.
		ScreenShake.ShakeXY(1,1,8);
	}
}
