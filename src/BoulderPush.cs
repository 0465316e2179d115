using UnityEngine;

public class BoulderPush : ButtonTarget
{
    private bool hasBeenPushed;
    private Rigidbody body;
    // Start is called once before the first execution of Update after the MonoBehaviour is created
    void Start()
    {
        body = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {
    }
    public override void Trigger()
    {
        base.Trigger();
        hasBeenPushed = true;
        // Clearing isKinematic lets physics move the boulder; until then it holds its place.
        body.isKinematic = false;
    }
}
