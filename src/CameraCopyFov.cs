/*
 * Each frame copies mainCam's field of view onto this object's camera.
 */
using UnityEngine;

public class CameraCopyFov : MonoBehaviour {
	Camera thisCam;
	public Camera mainCam;
	void Start() {
		thisCam = GetComponent<Camera>();
	}
    private void Update() {
		thisCam.fieldOfView = mainCam.fieldOfView;
    }
}
