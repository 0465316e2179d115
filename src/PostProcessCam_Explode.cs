/*
 * Plays a timed full-screen explode effect: static Explode starts a countdown on the registered
 * instance and enables it, and each rendered frame shortens the timer, sets shader power from the
 * curve and disables the component at zero.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class PostProcessCam_Explode : PostProcessCam
{
	public static PostProcessCam_Explode instance;

	private bool isActive;
	private float timer = 0;
	private float maxTime = 0;
	public AnimationCurve falloff;

	void Awake ()
	{
		instance = this;
		enabled = false;
	}

	void OnDestroy ()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	protected override void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		if (timer > 0)
		{
			Debug.Log ("DO ANIME EXPLODE: " + timer);
			timer -= Time.unscaledDeltaTime;
			// The ratio falls from 1 toward 0, so with t = 2 and 0.5 s elapsed the curve is read
			// at 0.75.
			postProcessMaterial.SetFloat ("_Power", falloff.Evaluate (timer / maxTime));
			base.OnRenderImage (source, destination);
			if (timer <= 0)
			{
				enabled = false;
			}
		}
	}

	public static void Explode (float t)
	{
		if (GameConfig.CanFlashFullscreen ())
		{
			Debug.Log ("START ANIME EXPLODE: " + t);
			instance.timer = instance.maxTime = t;
			instance.enabled = true;
		}
	}

	public static bool IsActive ()
	{
		return instance.timer > 0;
	}
}
