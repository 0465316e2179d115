using UnityEngine;

/// <summary>
/// Base of the enemies' brains: holds the animator, body and health source of the enemy and its current state.
/// ce is the brain's state timer: a subclass sets it and counts it down in its own FixedUpdate.
/// </summary>
public class AI_Brain : MonoBehaviour
{
    protected Animator cg;
    protected Rigidbody body;
    protected DamageableCharacter cf;
    protected float ce;

    private AIState state = AIState.Wait;

    protected virtual void Start()
    {
        cg = GetComponentInChildren<Animator>();
        body = GetComponent<Rigidbody>();
        cf = GetComponent<DamageableCharacter>();
    }

    protected AIState GetState()
    {
        return state;
    }

    /// <summary>
    /// Changes to newState; answers false (and does nothing) when already in it.
    /// </summary>
    public virtual bool SetState(AIState newState)
    {
        if (state == newState)
        {
            return false;
        }

        Debug.Log("AI " + name + ": " + state + " -> " + newState);
        state = newState;
        return true;
    }
}
