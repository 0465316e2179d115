/*
 * Fades a glitch effect in while active: StartGlitch resets the tween and enables the component,
 * each frame raises the shader power, and StopGlitch disables the component and resets the tween.
 */
using InControl;
using UnityEngine;
using UnityEngine.UI;

public class PostProcessCam_Glitch : PostProcessCam
{
	public static PostProcessCam_Glitch instance;

	public bool isActive;
	private float tween = 0;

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
		if (isActive)
		{
			if (tween < 1)
			{
				// Dividing by 0.5 makes the tween reach 1 in half a second of unscaled time, so
				// power peaks at 0.5.
				tween += Time.unscaledDeltaTime / 0.5f;
			}
			if (tween > 1)
			{
				tween = 1;
			}
			postProcessMaterial.SetFloat ("_Power", tween * 0.5f);
			base.OnRenderImage (source, destination);
		}
	}

	public void StartGlitch ()
	{
		isActive = true;
		tween = 0;
		enabled = true;
	}
	public void StopGlitch ()
	{
		isActive = false;
		enabled = false;
		tween = 0;
	}
}
