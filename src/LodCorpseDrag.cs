/*
 * Drags a set of transforms from start poses toward end poses in impulses. StartStep sets an
 * acceleration that FixedUpdate adds into tween and bleeds off by friction, and Update places each
 * mover at the blend of its start and end by tween. The first tick tween exceeds 0.05, ambient
 * light and camera background are set to fixed greys.
 */
using UnityEngine;

public class LodCorpseDrag : MonoBehaviour
{
	public GameObject startObj;
	public GameObject endObj;

	public Transform[] start;
	public Transform[] end;
	public Transform[] mover;

	private float tween;
	private float accel;

	public float stepPower;
	public float friction;

	private bool didInit;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	void FixedUpdate ()
	{
		if(tween > 0.05f)
		{
			if(!didInit)
			{
				didInit = true;
				RenderSettings.ambientLight = new Color(0.4f, 0.4f, 0.4f, 1f);
				PlayerGlobal.GetCamera().backgroundColor = new Color(0.15f, 0.15f, 0.15f, 1f);
			}
		}

		// With stepPower 2 and friction 4, accel lasts 0.5 seconds and adds about 0.5 to tween.
		if(accel > 0f)
		{
			tween += Time.fixedDeltaTime * accel;

			accel -= Time.fixedDeltaTime * friction;

		}

		Debug.Log("tween: " + tween);
	}

	public void StartStep()
	{
		accel = stepPower;
	}

	void Update()
	{
		for (int i = 0; i < mover.Length; i++) 
		{
			// start, end and mover are matched by index; Lerp clamps tween to 0–1.
			mover[i].localPosition = Vector3.Lerp(start[i].localPosition, end[i].localPosition, tween);
			mover[i].localRotation = Quaternion.Lerp(start[i].localRotation, end[i].localRotation, tween);
		}
	}
}
