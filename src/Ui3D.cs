using System.Collections.Generic;
using UnityEngine;

public class Ui3D : MonoBehaviour
{
    // The 3D UI objects of the scene, shown only while a menu that asks for them is open.
    static List<Ui3D> objects = new List<Ui3D>();
    static bool shown = false;

    void Awake()
    {
        objects.Add(this);
        gameObject.SetActive(shown);
    }

    void OnDestroy()
    {
        objects.Remove(this);
    }

    public static void Show(bool value)
    {
        shown = value;
        for (int i = 0; i < objects.Count; i++)
        {
            objects[i].gameObject.SetActive(value);
        }
    }
}
