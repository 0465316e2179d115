using UnityEngine;

public class AbsorbSoul : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Eject(Vector3 initialVelocity)
    {
    }
}
