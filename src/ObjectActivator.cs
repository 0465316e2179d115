/*
 * Activates every listed object after a delay: Update counts framesToWait down once per frame and
 * turns them on when it reaches zero. ForceOn does it immediately; with a start value of 0 or less
 * only ForceOn acts.
 */
using UnityEngine;

public class ObjectActivator : MonoBehaviour
{
	public GameObject[] objects;


	public int framesToWait;


    void Update()
    {
        if(framesToWait > 0)
        {
            framesToWait--;
            
            if(framesToWait <= 0)
            {
                for (int i = 0; i < objects.Length; i++) 
                {
                    objects[i].SetActive(true);
                }
            }
        }
    }

    public void ForceOn()
    {
        for (int i = 0; i < objects.Length; i++) 
        {
            objects[i].SetActive(true);
        }
    }
}
