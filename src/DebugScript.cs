using UnityEngine;

public class DebugScript : MonoBehaviour
{
	public GameObject obj;
	private bool butt;
	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
        if(Input.GetKey(KeyCode.K))
        {
            if(!butt)
            {
                butt = true;

                if(obj)
                {
                    obj.SetActive(!obj.activeSelf);
                }
            }
        }
        else
        {
            butt = false;
        }
	}
}
