// Stand-in for the audio middleware's sound engine (global AkSoundEngine): logs each call and keeps what was
// posted and set, for tests to read.
using System.Collections.Generic;
using UnityEngine;

public static class AkSoundEngine
{
    public static readonly List<(string eventName, GameObject source)> PostedEvents = new List<(string, GameObject)>();
    public static readonly Dictionary<string, float> RTPCValues = new Dictionary<string, float>();
    public static readonly Dictionary<string, string> States = new Dictionary<string, string>();

    public static void PostEvent(string eventName, GameObject source)
    {
        PostedEvents.Add((eventName, source));
        Debug.Log("AK event: " + eventName + " on " + (source != null ? source.name : "none"));
    }

    public static void SetRTPCValue(string name, float value)
    {
        RTPCValues[name] = value;
        Debug.Log("AK RTPC: " + name + " = " + value);
    }

    public static void SetState(string group, string state)
    {
        States[group] = state;
        Debug.Log("AK state: " + group + " = " + state);
    }
}
