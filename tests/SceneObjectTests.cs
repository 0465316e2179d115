/*
 * Tests small scene components, each made through ScreenEffectTests' Make helper with its setup
 * lambda, then run for a few frames by Host. They cover scale and rotation wobbles, mesh baking,
 * the water edge strip, scene-only cameras, platform light settings, delayed activation, message
 * diverting and spawning.
 */
using UnityEngine;
using Xunit;
using static ScreenEffectTests;

public class SceneObjectTests : GameTest
{
    [Fact]
    public void WobbleScalesByTheCurveEachCycle()
    {
        // Speed 2 gives a 0.5 s cycle; at 0.125 s the X scale is 1.5, and after four more frames,
        // one cycle later, it is 1.5 again.
        var w = Make<SinWobbleScale>(x => { x.wobblePower = new Vector3(2, 0, 0); x.curve = line; x.speed = 2; });
        Host.Frame(0.125f); Assert.Equal(new Vector3(1.5f, 1, 1), w.transform.localScale);
        Host.Frames(4, 0.125f); Assert.Equal(new Vector3(1.5f, 1, 1), w.transform.localScale);
    }

    [Fact]
    public void SineRotatorSwingsInUnscaledTime()
    {
        var r = Make<SineRotator>(x => { x.maxAngle = 30; x.speed = Mathf.PI; });
        Time.timeScale = 0;
        // At a time scale of 0 it still turns: 30 × sin(π × 0.5) = 30 degrees.
        Host.Frame(0.5f); Assert.Equal(30f, r.transform.eulerAngles.z, 3);
    }

    [Fact]
    public void BakedCopiesReplaceSkinnedMeshes()
    {
        var root = Make<Animator>();
        new GameObject("Armature").transform.SetParent(root.transform);
        var skin = Make<SkinnedMeshRenderer>(x => { x.sharedMesh = new Mesh { vertices = new Vector3[3] }; x.sharedMaterial = mat(); });
        skin.transform.SetParent(root.transform);
        skin.transform.position = Vector3.up;
        // The baker goes on the root, and the skinned child sits at y 1 to check that the copy
        // keeps its place.
        Make<SkinnedMeshBaker>(null, root.gameObject);
        Host.Frame(0.02f);
        MeshFilter f = root.GetComponentInChildren<MeshFilter>();
        Mesh baked = f.sharedMesh;
        Assert.Equal(("_bakedMesh", 3, Vector3.up, skin.sharedMaterial), (f.name, baked.vertexCount, f.transform.position, f.GetComponent<MeshRenderer>().sharedMaterial));
        // The skinned object, the armature and the Animator are all expected to be switched off.
        Assert.False(skin.gameObject.activeSelf || skin.enabled || root.transform.GetChild(0).gameObject.activeSelf || root.enabled);
        // The baked mesh is expected to be destroyed along with its root.
        Object.Destroy(root.gameObject); Assert.True(baked == null);
    }

    [Fact]
    public void WaterEdgeAddsNodesAndBuildsItsStrip()
    {
        MeshFilter mf = Make<MeshFilter>();
        var w = Make<WaterEdgeGenerator>(x => { x.pointList = new[] { Vector3.zero, new Vector3(4, 0, 0), new Vector3(4, 0, 4) }; x.density = x.depth = 2; }, mf.gameObject);
        // The new node is placed one unit above the last point.
        w.AddNode(); Assert.Equal(new Vector3(4, 1, 4), w.pointList[3]);
        w.pointList[3] = new Vector3(0, 0, 4);
        w.CalcNormals();
        Mesh m = mf.sharedMesh;
        // A closed loop of four nodes at density 2 gives 16 vertices and 24 triangle indices.
        Assert.Equal((16, 24, new Vector2(2, 0), 2f, 2f), (m.vertexCount, m.triangles.Length, m.uv[2], m.uv[1].y, m.uv[15].y));
        Assert.True(Vector3.Distance(new Vector3(1, 0, 1).normalized * 3, m.vertices[1]) < 1e-4f);
        Assert.Equal(new Vector3(-1, 0, -1).normalized, w.GetLoopNormal());
        w.loop = w.clockwise = false; w.CalcNormals();
        // An open strip is expected to have 12 vertices.
        Assert.Equal((12, new Vector3(0, 0, -3)), (mf.sharedMesh.vertexCount, mf.sharedMesh.vertices[1]));
    }

    [Fact]
    public void SceneCameraSwitchesItselfOffInPlay()
    {
        var cam = Make<Camera>();
        cam.gameObject.AddComponent<SceneCamera>(); Host.Frame(0.02f);
        Assert.True(!cam.gameObject.activeSelf && Camera.main == null);
    }

    [Fact]
    public void LightsAndDisablersOnThisPlatform()
    {
        Light l = Make<Light>(x => x.shadows = LightShadows.Soft);
        // All four cull flags are set, yet the light keeps its soft shadows and stays on, with a
        // bias of 0.05.
        var hw = Make<HardwareLight>(x => x.cullLightOnLowEnd = x.cullLightOnXbox = x.cullShadowsOnLowEnd = x.cullShadowsOnXbox = true, l.gameObject);
        var dir = Make<DirectionalLightModifier>(null, l.gameObject);
        var off = Make<HardwareDisabler>(x => x.enableOnSwitchOnly = true);
        Host.Frame(0.02f);
        Assert.False(hw.enabled || dir.enabled || off.gameObject.activeSelf);
        Assert.Equal((LightShadows.Soft, 0.05f, true), (l.shadows, l.shadowBias, l.enabled));
    }

    [Fact]
    public void ActivatorDiverterAndSignalSpawner()
    {
        GameObject a = new GameObject(), b = new GameObject();
        a.SetActive(false); b.SetActive(false);
        // Waits three frames before switching on its object.
        Make<ObjectActivator>(x => { x.objects = new[] { a }; x.framesToWait = 3; });
        var forced = Make<ObjectActivator>(x => x.objects = new[] { b });
        Host.Frames(2, 0.02f); Assert.False(a.activeSelf);
        Host.Frame(0.02f); Assert.True(a.activeSelf);
        // ForceOn sent through the diverter turns on the second activator's object at once.
        Make<MessageDiverter>(x => { x.message = "ForceOn"; x.target = forced.gameObject; }).DivertMessage();
        Assert.True(b.activeSelf);
        Light prefab = Host.Prefab("Spark").AddComponent<Light>();
        // The spawned copy is expected at the spawner's position.
        Make<SignalSpawner>(x => { x.prefab = prefab.gameObject; x.transform.position = Vector3.up; }).Spawn();
        Assert.Equal(Vector3.up, Object.FindObjectOfType<Light>().transform.position);
    }
}
