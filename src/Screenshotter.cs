/*
 * Debug free camera and screenshot tool. The Console button enters a mode that freezes time,
 * disables the Cinemachine brain and CameraMovementControl, and hides the UI. In that mode the
 * right mouse rotates from the saved rotation, the left mouse pans from the saved position, scroll
 * changes field of view, 9 saves a screenshot, 0 steps time and minus slows it. Leaving restores
 * rotation, time scale, camera control and UI.
 */
using System;
using UnityEngine;

public class Screenshotter : MonoBehaviour
{
	public Transform mainCam;
	private Camera realCam;
	private Cinemachine.CinemachineBrain cineBrain;

	private bool camModeOn;
	/// <summary>
	/// Shared latch: FixedUpdate only turns the mode on and Update only turns it off, each on a
	/// fresh press, so one press does not do both.
	/// </summary>
	private bool buttonDown;

	private Vector3 camForward;
	private Quaternion camRot;

	private Vector3 mouseOffset;
	private Vector3 mouseOffset2;
	private Vector3 camPos;

	private float scroll;

	private Vector3 oldMousePos;
	private Vector3 oldMousePos2;

	public float mouseSpeed = 0.1f;
	public float shiftModifier = 0.1f;
    public float zoomSpeed = 1.0f;

	private float currentModifier = 1f;
	private Vector3 newVec;
	private Vector3 panning;

	private bool shotPressed;

	private bool stepFrame;

	// Use this for initialization
	void Start ()
	{
		realCam = mainCam.GetComponentInChildren<Camera>();
		cineBrain = realCam.GetComponent<Cinemachine.CinemachineBrain>();
	}
	
	void FixedUpdate ()
	{
		if(Input.GetButton("Console"))
		{
			if(!buttonDown)
			{
				setCamMode(true);
				buttonDown = true;
			}
		}
		else
		{
			buttonDown = false;
		}

		// The step frame's time scale of 1 is dropped back to 0 on the next fixed tick while 0
		// stays held.
		if(stepFrame)
		{
			GameTools.SetGameTimeScale(0f);
		}
	}


	private void setCamMode(bool value)
	{
		if(value == true)
		{
			Debug.Log("START camera mode");

			camModeOn = true;

			GameTools.SetGameTimeScale(0);
			
			camForward = mainCam.forward;

			mouseOffset = Vector3.zero;
			mouseOffset2 = Vector3.zero;

			camRot = mainCam.rotation;
			oldMousePos = Input.mousePosition;
			
			
			cineBrain.enabled = false;

			camPos = mainCam.position;
			
			
			CameraMovementControl.instance.enabled = false;


			UI_Control.HideUI();
		}
		else
		{
			Debug.Log("END camera mode");

			camModeOn = false;

			GameTools.SetGameTimeScale(1f);

		
			mainCam.forward = camForward;
			mainCam.rotation = camRot;

			
			cineBrain.enabled = true;


			CameraMovementControl.instance.enabled = true;


			UI_Control.ShowUI();
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(camModeOn)
		{
			if(Input.GetKey(KeyCode.LeftShift))
			{
				// Left Shift scales rotation, pan and zoom by shiftModifier, 0.1 by default, for
				// fine control.
				currentModifier = shiftModifier;
			}
			else
			{
				currentModifier = 1f;
			}

			if(Input.GetKey(KeyCode.Alpha9))
			{
				if(!shotPressed)
				{
					shotPressed = true;
					TakeScreenShot();
				}

			}
			else
			{
				shotPressed = false;
			}

			// Time is forced back to 0 each frame, so the 0 and minus keys act only for the
			// current frame; minus must be held to stay at one tenth.
			GameTools.SetGameTimeScale(0);

			if(Input.GetKey(KeyCode.Alpha0))
			{
				if(!stepFrame)
				{
					stepFrame = true;
					GameTools.SetGameTimeScale(1f);
				}
			}
			else
			{
				stepFrame = false;
			}

			if(Input.GetKey(KeyCode.Minus))
			{
				GameTools.SetGameTimeScale(0.1f);
			}

			if(Input.GetMouseButton(1))
			{
				// Mouse movement accumulates into mouseOffset; horizontal becomes yaw and vertical
				// pitch around camRot, e.g. 100 pixels right at mouseSpeed 0.1 without shift gives
				// 10 degrees of yaw.
				mouseOffset += (Input.mousePosition - oldMousePos) * mouseSpeed * currentModifier;

				oldMousePos = Input.mousePosition;

				newVec.y = mouseOffset.x;
				newVec.x = -mouseOffset.y;

				mainCam.rotation = camRot * Quaternion.Euler(newVec);
			}
			else if(Input.GetMouseButton(0))
			{
				// The screen-space drag is rotated into the camera's axes and subtracted from
				// camPos, so the view is dragged along with the mouse.
				mouseOffset2 += realCam.transform.rotation * (Input.mousePosition - oldMousePos2) * mouseSpeed * currentModifier;

				oldMousePos2 = Input.mousePosition;

				mainCam.position = camPos - mouseOffset2;
			}
            else
            {
                // Resetting both stored positions while no button is held keeps a new drag from
                // jumping by movement made in between.
                oldMousePos = oldMousePos2 = Input.mousePosition;
            }

			if(realCam)
			{
				// Scrolling up narrows the field of view, zooming in; not clamped here.
				realCam.fieldOfView -= Input.mouseScrollDelta.y * zoomSpeed * currentModifier;
			}

			if(Input.GetButton("Console"))
			{
				if(!buttonDown)
				{
					buttonDown = true;
					setCamMode(false);
				}
			}
			else
			{
				buttonDown = false;
			}

		}
			
	}

	public void TakeScreenShot()
	{
		// The name uses local time to the second, so two shots in the same second share a path;
		// size factor 1 keeps native resolution.
		string filePath = Application.persistentDataPath + "/ScreenShot" + System.DateTime.Now.ToString("_MMddyyyy_HHmmss") + ".png";

		ScreenCapture.CaptureScreenshot(filePath, 1);
		Debug.Log("SCREENSHOT SAVED TO: " + filePath);
	}
}
