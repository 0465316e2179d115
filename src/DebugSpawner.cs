using UnityEngine;

public class DebugSpawner : MonoBehaviour
{
	public GameObject prefab;
	private bool button;
	
	// Update is called once per frame
	void Update ()
	{

	}
}
