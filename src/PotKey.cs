using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A key found in a pot. ResetAll puts every pot key in the scene back
/// where and as it started, before a save is applied.
/// </summary>
public class PotKey : MonoBehaviour
{
    private static List<PotKey> potKeys = new List<PotKey>();

    private Vector3 startPosition;
    private Quaternion startRotation;

    void Awake()
    {
        potKeys.Add(this);
        startPosition = transform.localPosition;
        startRotation = transform.localRotation;
    }

    void OnDestroy()
    {
        potKeys.Remove(this);
    }

    public static void ResetAll()
    {
        Debug.Log("PotKey reset all: " + potKeys.Count);
        for (int i = 0; i < potKeys.Count; i++)
        {
            potKeys[i].transform.localPosition = potKeys[i].startPosition;
            potKeys[i].transform.localRotation = potKeys[i].startRotation;
            potKeys[i].gameObject.SetActive(true);
        }
    }
}
