// Stand-in for the HBAO ambient-occlusion plug-in (global types HBAO_Core, HBAO): holds the settings set on it.
using System;
using UnityEngine;

public class HBAO_Core : MonoBehaviour
{
    [Serializable]
    public struct AOSettings
    {
        public Color baseColor;
    }

    public AOSettings aoSettings = new AOSettings { baseColor = Color.black };
}

public class HBAO : HBAO_Core
{
}
