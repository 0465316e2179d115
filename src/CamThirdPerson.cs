/*
 * Keeps the camera at followDist from a point above trackTransform, or from that point's midpoint
 * with lockedOnTransform, easing toward that spot; it then aims at the same point and orbits
 * trackTransform by the Buttons.Axis3 input.
 */
using UnityEngine;

public class CamThirdPerson : MonoBehaviour {
	Vector3 forward = Vector3.up;
	Vector3 angles;
	public float speed = 1;
	public float followDist = 30;
	public bool flipY;
	public float heightOffset = 1;
	public Transform trackTransform;
	public Transform lockedOnTransform;
	public float followSpeed;
	public float rotateSpeed;

	Vector3 storedTrackPos;

	void Start() {
		
	}

	void Update() {
		if (trackTransform) {
			Vector3 targetPos = getTranslatePosition();

			transform.position = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * followSpeed);

			// x drives yaw and z drives pitch, both scaled by speed and frame time.
			angles = Buttons.Axis3(true) * speed * Time.deltaTime;
			var lookAt = trackTransform.position + Vector3.up * heightOffset;
            if (lockedOnTransform != null) {
				transform.LookAt((lookAt + lockedOnTransform.position) * 0.5f);
            } else {
				transform.LookAt(lookAt);
            }
			transform.RotateAround(trackTransform.position, Vector3.up, angles.x);
			// Pitch turns about the camera's own right axis; flipY inverts the input.
			transform.RotateAround(trackTransform.position, transform.right, flipY ? -angles.z : angles.z);
		}
	}

	Vector3 getTranslatePosition() {
		Vector3 lookPos = trackTransform.position + Vector3.up * heightOffset;
		if (lockedOnTransform != null) {
			lookPos = (lookPos + lockedOnTransform.position) * 0.5f;
		}
		Vector3 dif2 = transform.position - lookPos;
		// If the camera sits exactly on the look point there is no direction to keep, so
		// Vector3.forward is used.
		if (dif2.magnitude <= 0)
			dif2 = Vector3.forward;
		return lookPos + dif2.normalized * followDist;
	}
}
