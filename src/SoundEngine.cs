using UnityEngine;

/// <summary>
/// The game's one door to the audio middleware: events, game parameters and states.
/// </summary>
public static class SoundEngine
{
    public static void Event(string eventName, GameObject source)
    {
        AkSoundEngine.PostEvent(eventName, source);
    }

    public static void SetFloat(string name, float value)
    {
        AkSoundEngine.SetRTPCValue(name, value);
    }

    public static void SetState(string group, string state)
    {
        AkSoundEngine.SetState(group, state);
    }
}
