/*
 * Scales the object around its starting scale, adding wobblePower times a curve sampled at a
 * looping timer that can start at a random phase.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public class SinWobbleScale : MonoBehaviour
{
    public float speed = 1;
    
    Vector3 startScale;

    public Vector3 wobblePower;

    public AnimationCurve curve;

    private float timer;

    public float randomOffset;

    // Use this for initialization
    void Start()
    {
        startScale = transform.localScale;
        if (randomOffset > 0f)
        {
            timer += Random.Range(0, randomOffset);

        }
    }
    void Update()
    {
        timer += Time.deltaTime * speed;

        // Subtracts one so the curve is sampled near 0..1; a timer of 1.05 becomes 0.05.
        if (timer > 1)
            timer--;

        transform.localScale = startScale + (wobblePower * curve.Evaluate(timer));
    }
}
