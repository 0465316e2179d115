/*
 * Draws an editor gizmo at the object's position: three axis lines reaching one unit each way and
 * a 0.4-unit cube, in the chosen colour.
 */
using UnityEngine;

public class DebugLocationMarker : MonoBehaviour
{
    public Color color = Color.yellow;

	private Vector3 cubeSize = new Vector3(0.4f, 0.4f, 0.4f);

	void OnDrawGizmos()
	{
		Gizmos.color = color;
		Gizmos.DrawLine(transform.position - Vector3.forward, transform.position + Vector3.forward);
		Gizmos.DrawLine(transform.position - Vector3.up, transform.position + Vector3.up);
		Gizmos.DrawLine(transform.position - Vector3.left, transform.position + Vector3.left);

		Gizmos.DrawCube(transform.position, cubeSize);
	}
}
