using UnityEngine;

/// <summary>
/// The backpack's animator is told when the player goes down a sewer.
/// </summary>
public class JeffersonBackpack : MonoBehaviour
{
    private static JeffersonBackpack instance;

    private Animator animator;

    void Awake()
    {
        instance = this;
        animator = GetComponentInChildren<Animator>();
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public static void Sewer()
    {
        if (instance != null)
        {
            Debug.Log("Backpack: sewer");
            instance.animator.SetTrigger("sewer");
        }
    }
}
