using UnityEngine;

public class DebugDamageTest : MonoBehaviour
{
	private bool button;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
