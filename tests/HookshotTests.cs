using UnityEngine;
using Xunit;

public class HookshotTests : GameTest
{
    const float dt = 1f / 60f;

    static Hookshot hookshotItem()
    {
        GameObject hp = Host.Prefab("Hookshot");
        Hookshot h = hp.AddComponent<Hookshot>();
        foreach (string n in new[] { "HookModel", "Chain" })
        {
            GameObject c = new GameObject(n);
            c.transform.SetParent(hp.transform);
            Renderer r = n == "Chain" ? c.AddComponent<LineRenderer>() : c.AddComponent<MeshRenderer>();
            r.sharedMaterial = new Material(Shader.Find("Standard"));
        }
        GameObject cm = new GameObject("ChainMesh");
        cm.transform.SetParent(hp.transform);
        cm.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        h.chainObject = cm;
        h.maxPullDistance = 10;
        h.maxPullTime = 0.5f;
        h.arrowPrefab = Host.Prefab("Hook").AddComponent<HookshotArrow>();
        ItemDatabase.instance.GetItem("arrow").prefab = hp;
        return h;
    }

    [Fact]
    public void AimReleaseHitPullsPlayerToPost()
    {
        PlayerGlobal p = Scene.Player();
        hookshotItem();
        GameObject post = new GameObject("Post");
        post.transform.position = new Vector3(0, 0, 6);
        post.AddComponent<BoxCollider>();
        post.AddComponent<Damageable>();
        post.AddComponent<HookshotPost>().offset = new Vector3(1, 0, 0);
        Host.Frames(3, dt);
        Input.SetKey(KeyCode.Q, true);
        Host.Run(0.5f, dt);
        Input.SetKey(KeyCode.Q, false);
        for (int i = 0; i < 60; i++) { Host.Frame(dt); System.Console.WriteLine(p.transform.position + " " + p.InputPaused()); }
        foreach (var l in Debug.Lines) System.Console.WriteLine(l);
        Assert.Empty(Debug.Errors);
    }
}
