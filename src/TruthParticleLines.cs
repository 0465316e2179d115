/*
 * Emits streak lines from random points on a circle of radius maxRadius toward the origin. Every
 * timeBetweenPulses seconds the next LineRenderer in lines is restarted. Each active line moves
 * inward and thins as its tween falls from 1 to 0 over maxTime seconds.
 */
using UnityEngine;

public class TruthParticleLines : MonoBehaviour
{
    public float timeBetweenPulses = 0.25f;
    public LineRenderer[] lines;
    public float maxTime = 1;
    public float maxRadius;

    private float timer;
    private float[] lineTweens;
    private Vector3[] startPos;

    // Start is called before the first frame update
    void Start()
    {
        lineTweens = new float[lines.Length];
        startPos = new Vector3[lines.Length];
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, maxRadius);
    }

    // Update is called once per frame
    void Update()
    {
        updateTimer();
        updateLines();
    }

    void updateTimer()
    {
        if (timer < timeBetweenPulses)
        {
            timer += Time.deltaTime;

            if (timer >= timeBetweenPulses)
            {
                // Subtracting instead of zeroing keeps the leftover time, so pulses stay evenly
                // spaced.
                timer -= timeBetweenPulses;

                startLine();
            }
        }
    }

    /// <summary>
    /// Next line slot to restart; it wraps around, so a line that is still fading gets reused once
    /// every slot is busy.
    /// </summary>
    int index;

    void startLine()
    {
        lineTweens[index] = 1f;
        startPos[index] = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
        startPos[index] = startPos[index].normalized * maxRadius;

        index++;

        if (index >= lineTweens.Length)
        {
            index = 0;
        }
    }

    void updateLines()
    {
        for (int i = 0; i < lineTweens.Length; i++)
        {
            if (lineTweens[i] > 0f)
            {
                lineTweens[i] -= Time.deltaTime / maxTime;
                updateSingleLine(i, lineTweens[i]);
            }
        }
    }

    void updateSingleLine(int index, float t)
    {
        Vector3 pos1 = Vector3.Lerp(Vector3.zero, startPos[index], t);
        // The tail trails the head by half the tween, so at t 0.75 the head sits at 75% of
        // startPos and the tail at 25%. The width is then 4.8 at the start and 2.88 at the end.
        Vector3 pos2 = Vector3.Lerp(Vector3.zero, startPos[index], Mathf.Clamp(t - 0.5f, 0, 1));
        lines[index].SetPosition(0, pos1);
        lines[index].SetPosition(1, pos2);
        lines[index].startWidth = (t * 0.8f + 0.2f) * 6;
        lines[index].endWidth = lines[index].startWidth * 0.6f;

    }
}
