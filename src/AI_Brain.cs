using UnityEngine;

/// <summary>
/// Base of the enemies' brains: holds the animator, body and health source of the enemy and its current state.
/// stateTimer is the brain's state timer: a subclass sets it and counts it down in its own FixedUpdate.
/// </summary>
public class AI_Brain : MonoBehaviour
{
    protected Animator anim;
    protected Rigidbody body;
    protected DamageableCharacter damageable;
    protected float stateTimer;

    private AIState state = AIState.Wait;

    protected virtual void Start()
    {
        anim = GetComponentInChildren<Animator>();
        body = GetComponent<Rigidbody>();
        damageable = GetComponent<DamageableCharacter>();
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
