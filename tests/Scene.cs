using UnityEngine;

/// <summary>The player scene the tests share: the start's scene with its player, its sword, input and targets.</summary>
static class Scene
{
    public static PlayerGlobal Player()
    {
        Program.Setup();
        return PlayerGlobal.instance;
    }

    // The start's sword prefab, to add attacks to before it is equipped.
    public static WeaponAttackReferences Sword() => ItemDatabase.instance.GetItem("sword").prefab.GetComponent<WeaponAttackReferences>();

    public static T Target<T>(Vector3 at) where T : Component
    {
        GameObject g = new GameObject(typeof(T).Name);
        g.transform.position = at;
        g.AddComponent<SphereCollider>();
        return g.AddComponent<T>();
    }

    public static void Press(KeyCode k, float seconds)
    {
        Input.SetKey(k, true);
        Host.Run(seconds, 1f / 60f);
        Input.SetKey(k, false);
    }

    public static bool Posted(string e) => AkSoundEngine.PostedEvents.Exists(p => p.eventName == e);
}
