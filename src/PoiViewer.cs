/*
 * Holds a look-at IK target only while LookAt keeps being called: each call arms a two-fixed-step
 * timer, Update aims the IK while it runs, then the weight fades out.
 */
using UnityEngine;

public class PoiViewer : MonoBehaviour
{
	public static PoiViewer instance;

	public AILookAtIK lookIk;

	private float weight;

	private bool lookThisFrame;

	private int lookTimer;

	private Vector3 lookingAtPoint;

	private float lookingAtPower;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	private void Start()
	{
	}

	private void FixedUpdate()
	{
		if (lookTimer > 0)
		{
			lookTimer--;
		}
	}

	private void Update()
	{
		if (lookTimer > 0)
		{
			if (lookIk && lookingAtPower > 0f)
			{
				lookIk.LookAt(lookingAtPoint, lookingAtPower);
				weight = lookingAtPower;
			}
		}
		else if (weight > 0f)
		{
			// Fades at 3 per second, so a weight of 1 reaches zero after about a third of a
			// second.
			weight -= Time.deltaTime * 3f;
			if (weight <= 0f)
			{
				weight = 0f;
			}
			lookIk.SetWeight(weight);
		}
	}

	public void LookAt(Vector3 p, float power)
	{
		// The look lapses after two FixedUpdate ticks, so callers must call LookAt again about
		// every physics step to keep looking.
		lookTimer = 2;
		lookThisFrame = true;
		lookingAtPoint = p;
		lookingAtPower = power;
	}
}
