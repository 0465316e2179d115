/*
 * Draws a boss health bar as two horizontally scaled bars. bar jumps to the current fraction.
 * changeBar holds the previous value for hitPauseTime seconds, then shrinks at reductionSpeed per
 * second until it meets the current value. Awake hides the GameObject until something activates
 * it, and while active the root is rescaled each frame from the screen size.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBossHealthBar : MonoBehaviour
{
    public static UIBossHealthBar instance;
    public float widthScale;
    public float heightScale;
    public Vector2 margin;

    public Transform bar;
    public Transform changeBar;
    public float reductionSpeed;
    public float hitPauseTime = 0.5f;

    float oldPercent = 1;
    float currentPercent = 1;
    float waitTimer;
    Vector3 oldScale;
    Vector3 barScale;
    Vector3 mainScale;
    bool active = true;

    void Awake()
    {
        instance = this;
        oldScale = new Vector3(1, 1, 1);
        barScale = new Vector3(1, 1, 1);
        gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Set to 1 because localScale receives mainScale every frame, and a zero z would flatten
        // the bar.
        mainScale.z = 1;
    }

    void setActive(bool a)
    {
        active = a;
        bar.gameObject.SetActive(active);
        changeBar.gameObject.SetActive(active);
    }

    /// <summary>
    /// Negative values clamp to 0, and a new hit restarts the pause only once the trailing bar has
    /// caught up, within 0.001. E.g. at 1.0, SetPercent(0.8) keeps the trail at 1.0 and pauses 0.5
    /// s; a SetPercent(0.7) during that pause neither resets the pause nor moves the trail. Healing
    /// lifts the trail to match.
    /// </summary>
    public void SetPercent(float percent)
    {
        if (percent < 0) { percent = 0; }
        if (oldPercent <= currentPercent + 0.001f)
        {
            oldPercent = currentPercent;
            waitTimer = hitPauseTime;
        }
        currentPercent = percent;
        if (currentPercent > oldPercent)
        {
            oldPercent = currentPercent;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (active)
        {
            if (waitTimer > 0)
            {
                waitTimer -= Time.deltaTime;
            }
            else
            {
                if (oldPercent > currentPercent)
                {
                    oldPercent -= Time.deltaTime * reductionSpeed;
                    if (oldPercent < currentPercent)
                    {
                        oldPercent = currentPercent;
                    }
                }
            }

            oldScale.x = oldPercent - margin.x;
            barScale.x = currentPercent - margin.x;

            barScale.y = oldScale.y = 1 - margin.y;

            bar.localScale = barScale;
            changeBar.localScale = oldScale;

            mainScale.x = Screen.width / transform.localPosition.z * widthScale;
            mainScale.y = Screen.height / transform.localPosition.z * heightScale;
            transform.localScale = mainScale;
        }
    }
}
