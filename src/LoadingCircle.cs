/*
 * Shows progress through the material's _Percent value, set by a static call on the single
 * instance. On frames without a SetPercent call, Update drains percent at 5 per second, so a full
 * circle empties in 0.2 seconds and its text is hidden at zero.
 */
using UnityEngine;

public class LoadingCircle : MonoBehaviour
{
	private static LoadingCircle instance;
	
	MeshRenderer meshRenderer;
	bool updatedThisFrame;
	
	float percent;
	
	public GameObject textObject;
	
	void Awake()
	{
		meshRenderer = GetComponent<MeshRenderer>();
		
		instance = this;
		
		SetPercent(0f);
	}
	
	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}
	
	void Update()
	{
		if (!updatedThisFrame)
		{
			if (percent > 0f)
			{
				percent -= Time.deltaTime * 5f;
				if (percent <= 0f)
				{
					textObject.SetActive(false);
				}
			}
			
			instance.meshRenderer.material.SetFloat("_Percent", percent);
		}
		
		// Cleared after the check, so the next frame decays unless SetPercent runs again.
		updatedThisFrame = false;
	}
	
	public static void SetPercent(float p)
	{
		if (instance && instance.meshRenderer)
		{
			// Only the upper bound is clamped; zero or negative values hide the text.
			if (p > 1f)
			{
				p = 1f;
			}
			
			if (p > 0f)
			{
				instance.textObject.SetActive(true);
			}
			else
			{
				instance.textObject.SetActive(false);
			}
			
			instance.updatedThisFrame = true;
			instance.percent = p;
			instance.meshRenderer.material.SetFloat("_Percent", p);
		}
	}
}
