/*
 * Editor-only camera rig: it runs in edit mode, and in play mode Awake and OnRenderObject
 * deactivate its object. Start records the unit direction from the child camera toward this
 * object.
 */
using UnityEngine;
using Cinemachine;

[ExecuteInEditMode]
public class SceneCamera : MonoBehaviour
{
	public bool lockCamera;
	private Camera mainCam;


	private Vector3 viewDirection;

	// Use this for initialization
	void Start ()
	{
		mainCam = this.GetComponentInChildren<Camera>();



		viewDirection = (transform.position - mainCam.transform.position).normalized;
	}
	
	void Awake()
	{
		if(Application.isPlaying)
		{
			this.gameObject.SetActive(false);
		}
	}

	private void OnRenderObject()
	{
		if(Application.isPlaying)
		{
			this.gameObject.SetActive(false);
		}
	}
}
