/*
 * Keeps a static list of every live instance, added in Awake and removed in OnDestroy; HideUI and
 * ShowUI switch all their GameObjects off or on, and hidden ones stay listed so ShowUI can bring
 * them back.
 */
using System.Collections.Generic;
using UnityEngine;

public class UI_Control : MonoBehaviour
{
    // The UI canvases that are hidden for the credits and screenshots.
    static List<UI_Control> canvases = new List<UI_Control>();

    void Awake()
    {
        canvases.Add(this);
    }

    void OnDestroy()
    {
        canvases.Remove(this);
    }

    public static void HideUI()
    {
        for (int i = 0; i < canvases.Count; i++)
        {
            canvases[i].gameObject.SetActive(false);
        }
    }

    public static void ShowUI()
    {
        for (int i = 0; i < canvases.Count; i++)
        {
            canvases[i].gameObject.SetActive(true);
        }
    }
}
