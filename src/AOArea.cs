/*
 * Fades the HBAO base color under CameraMovementControl.instance toward this area's color after a
 * collider enters its trigger; the static currentArea marks the last area entered, and only that
 * one keeps fading.
 */
using UnityEngine;

public class AOArea : MonoBehaviour {
	public Color color;
	public float fadeTime;
	float timer;
	HBAO aoControl;
	HBAO_Core.AOSettings aoSettings;
	Color startColor;

    static AOArea currentArea;

    private void OnDestroy() {
		if (currentArea == this) {
			currentArea = null;
		}
    }

    private void Start() {
		aoControl = CameraMovementControl.instance.GetComponentInChildren<HBAO>();
		aoSettings = aoControl.aoSettings;
	}

    private void OnTriggerEnter(Collider other) {
		if (currentArea != this) {
			currentArea = this;
			if (aoControl == null)
				aoControl = CameraMovementControl.instance.GetComponentInChildren<HBAO>();
			aoSettings = aoControl.aoSettings;
			startColor = aoControl.aoSettings.baseColor;
			timer = 1;
        }
    }

    private void Update() {
		if (timer > 0 && currentArea == this) {
			// With fadeTime 2, timer drops 0.5 per second, reaching the target color after 2
			// seconds.
			timer -= Time.deltaTime / fadeTime;
			if (timer < 0)
				timer = 0;
			aoSettings.baseColor = Color.Lerp(startColor, color, 1 - timer);
			aoControl.aoSettings = aoSettings;
		}
    }
}
