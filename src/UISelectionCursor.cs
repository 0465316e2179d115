using UnityEngine;

public class UISelectionCursor : MonoBehaviour
{
    public float speed = 20f;         // how fast the cursor slides to the highlighted button
    public GameObject visual;         // what is shown of the cursor

    private UIButton target;
    private float hideTimer;

    public void ForceHighlight(UIButton button)
    {
        target = button;
        transform.position = button.transform.position;
    }

    public void Highlight(UIButton button)
    {
        target = button;
    }

    /// <summary>
    /// Hidden for a moment, then shown again straight on the highlighted button.
    /// </summary>
    public void Hide(float time)
    {
        hideTimer = time;
        if (visual)
        {
            visual.SetActive(false);
        }
    }

    // Unscaled, as the menus run while the game is paused.
    void Update()
    {
        if (hideTimer > 0)
        {
            hideTimer -= Time.unscaledDeltaTime;
            if (hideTimer <= 0)
            {
                if (target)
                {
                    ForceHighlight(target);
                }
                if (visual)
                {
                    visual.SetActive(true);
                }
            }
            return;
        }

        if (target)
        {
            transform.position = Vector3.Lerp(transform.position, target.transform.position, Mathf.Min(1f, speed * Time.unscaledDeltaTime));
        }
    }
}
