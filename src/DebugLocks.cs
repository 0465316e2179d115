/*
 * Shows three indicator objects mirroring the player's input pause states: locks[0] for any pause,
 * locks[1] for talk pauses, locks[2] for cutscene pauses. The array needs at least three entries.
 * All start hidden; each frame they follow PlayerGlobal.instance, and without a player they keep
 * their last state.
 */
using UnityEngine;

public class DebugLocks : MonoBehaviour
{
    public GameObject[] locks;
    
    // Start is called before the first frame update
    void Start()
    {
        for(int i = 0; i < locks.Length; i++)
        {
            locks[i].SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if(PlayerGlobal.instance)
        {
            if(PlayerGlobal.instance.InputPaused())
            {
                locks[0].SetActive(true);
            }
            else
            {
                locks[0].SetActive(false);
            }


            if(PlayerGlobal.instance.IsInputPausedTalk())
            {
                locks[1].SetActive(true);
            }
            else
            {
                locks[1].SetActive(false);
            }


            if(PlayerGlobal.instance.IsInputPausedCutscene())
            {
                locks[2].SetActive(true);
            }
            else
            {
                locks[2].SetActive(false);
            }
            
        }
    }
}
