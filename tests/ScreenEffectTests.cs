/*
 * Drives screen-effect components through simulated frames and checks what they write to
 * materials, images, animators and the sound log. Each test builds its objects with Make, places
 * them, then advances time with Host.Frames, Host.Frame or Host.Run at a fixed step, mostly Dt.
 * Because the step is fixed, each expected value can be worked out from the number of frames. The
 * static line curve and the mat helper, which makes a material from the shader named fx, are
 * shared by several tests.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenEffectTests : GameTest
{
    /// <summary>
    /// An eighth of a second per frame, so four frames are 0.5 s and eight are 1 s.
    /// </summary>
    const float Dt = 0.125f;
    /// <summary>
    /// Identity curve from (0,0) to (1,1): whatever goes in comes out unchanged.
    /// </summary>
    internal static readonly AnimationCurve line = AnimationCurve.Linear(0, 0, 1, 1);

    // As a scene holds it: fields set before it wakes.
    internal static T Make<T>(Action<T> set = null, GameObject go = null) where T : Component
    {
        // Remembers the caller's active state so a passed-in object is restored as it was; a fresh
        // GameObject starts active, so it ends active.
        bool was = (go ??= new GameObject()).activeSelf;
        // Deactivating first keeps AddComponent from waking the component before set has filled
        // its fields.
        go.SetActive(false);
        T c = go.AddComponent<T>();
        set?.Invoke(c);
        go.SetActive(was);
        return c;
    }

    internal static Material mat() => new Material(Shader.Find("fx"));

    [Fact]
    public void AoAreaFadesTheTintOncePerArea()
    {
        // HBAO is added to the object that holds a CameraMovementControl; its aoSettings.baseColor
        // is the value enter returns.
        HBAO ao = Make<HBAO>(null, Make<CameraMovementControl>().gameObject);
        AOArea a = Make<AOArea>(x => { x.color = Color.red; x.fadeTime = 1; }), b = Make<AOArea>(x => { x.color = Color.blue; x.fadeTime = 0.5f; });
        // Moving b five units right keeps its trigger apart from a's.
        b.transform.position = Vector3.right * 5;
        a.gameObject.AddComponent<BoxCollider>().isTrigger = b.gameObject.AddComponent<BoxCollider>().isTrigger = true;
        Rigidbody walker = Make<Rigidbody>();
        walker.gameObject.AddComponent<SphereCollider>();
        // The walker steps into x (or out of both) and stays for some frames.
        Color enter(AOArea x, int frames) { walker.position = x ? x.transform.position : Vector3.left * 5; Host.Frames(frames, Dt); return ao.aoSettings.baseColor; }
        enter(null, 1);
        // Four frames are 0.5 s, half of a's 1 s fade, so the tint is halfway to red.
        Assert.Equal(new Color(0.5f, 0, 0, 1), enter(a, 4));
        enter(null, 1);
        // On the second visit to a, full red is expected after only 0.375 s, less than a's fade
        // time.
        Assert.Equal(Color.red, enter(a, 3));
        // Two frames are half of b's 0.5 s fade, so the colour is the midpoint of red and blue.
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), enter(b, 2));
        // A single frame in a starts its fade, which is then cut off by moving to b.
        enter(a, 1);
        Assert.Equal(Color.blue, enter(b, 8));     // a's fade, cut short, writes no more
    }

    /// <summary>
    /// Puts a ScreenFade on a new Image's object, with black as the fade colour and under as its
    /// underUI image; the Image is returned through img.
    /// </summary>
    static ScreenFade fader(out Image img, Image under)
    {
        img = Make<Image>();
        return Make<ScreenFade>(f => { f.fadeColor = Color.black; f.underUI = under; }, img.gameObject);
    }

    [Fact]
    public void ScreenFadeCurvesLockAndStoredColour()
    {
        Image under = Make<Image>();
        ScreenFade f = fader(out Image img, under);
        // Two frames in, the fader is still fading in and the image is fully opaque.
        Host.Frames(2, Dt); Assert.True(f.IsFadingIn() && img.color.a == 1);
        Host.Frames(4, Dt); Assert.Equal(0.08f, under.color.a, 4);
        // By the seventh frame the fade has ended: the fader is hidden and under is disabled.
        Host.Frame(Dt); Assert.False(f.IsFading() || f.IsFaderVisible() || under.enabled);
        // The curve peaks at 0.5 and the fade lasts 1 s. Four frames are half that time, so
        // under's alpha is 0.25, and the main image stays disabled.
        f.FadeOut(1, false, AnimationCurve.Linear(0, 0, 1, 0.5f)); Host.Frames(4, Dt);
        Assert.True(f.IsFadingOut() && under.enabled && !img.enabled && under.color.a == 0.25f);

        // After the fade is locked, neither the red SetColor nor the fade calls below may change
        // the black image.
        f.LockFade(); f.SetColor(Color.red);
        f.FadeIn(0.25f); Host.Frames(3, Dt);
        f.FadeOut(0.25f); Host.Frames(3, Dt);
        Assert.True(f.IsFaded() && img.color == Color.black);

        ScreenFade.storedFadeColor = Color.white;   // covers the next scene's fader
        // A fader built after storedFadeColor was set takes white, not its own black fadeColor.
        fader(out img, under);
        Assert.Equal(Color.white, img.color);
        // Eight frames later the stored colour's alpha is expected to be 0.
        Host.Frames(8, Dt); Assert.Equal(0f, ScreenFade.storedFadeColor.a);
    }

    [Fact]
    public void ExplodeAndGlitchPowerInUnscaledTime()
    {
        GameObject cam = Make<Camera>().gameObject;
        Material boom = mat(), glitch = mat();
        // postProcessMaterial is non-public on the PostProcessCam base, so reflection sets it on
        // both subclasses.
        FieldInfo m = typeof(PostProcessCam).GetField("postProcessMaterial", BindingFlags.NonPublic | BindingFlags.Instance);
        var ex = Make<PostProcessCam_Explode>(x => { m.SetValue(x, boom); x.falloff = line; }, cam);
        var gl = Make<PostProcessCam_Glitch>(x => m.SetValue(x, glitch), cam);
        // A time scale of 0 freezes scaled time, so any change below must come from unscaled time.
        Time.timeScale = 0;
        PostProcessCam_Explode.Explode(2); gl.StartGlitch(); Host.Frames(2, Dt);
        // After 0.25 s of the 2 s explosion, 0.875 equals 1 - 0.25/2. With both effects running,
        // four blits have run, and the last one used the glitch material.
        Assert.Equal((0.875f, 0.25f, 4, glitch), (boom.GetFloat("_Power"), glitch.GetFloat("_Power"), Graphics.BlitCount, Graphics.LastBlitMaterial));
        // Sixteen frames make 2 s, the explosion's length. By then it has disabled itself, while
        // the glitch holds at 0.5.
        Host.Frames(14, Dt); Assert.False(ex.enabled || PostProcessCam_Explode.IsActive() || glitch.GetFloat("_Power") != 0.5f);
        gl.StopGlitch(); Host.Frame(Dt); Assert.Equal(32, Graphics.BlitCount);
        GameConfig.gameConfig.flashingfx = false;
        // With flashingfx off, Explode leaves the component disabled.
        PostProcessCam_Explode.Explode(2); Assert.False(ex.enabled);
    }

    [Fact]
    public void LoadingCircleHoldsWhileSetThenDrains()
    {
        GameObject text = new GameObject();
        var r = Make<MeshRenderer>(x => x.sharedMaterial = mat());
        Make<LoadingCircle>(x => x.textObject = text, r.gameObject);
        // One frame after SetPercent(3), the text is shown and _Percent is held at 1.
        LoadingCircle.SetPercent(3); Host.Frame(Dt); Assert.True(text.activeSelf && r.material.GetFloat("_Percent") == 1);
        // The next frame, with nothing set, _Percent has drained to 0.375.
        Host.Frame(Dt); Assert.Equal(0.375f, r.material.GetFloat("_Percent"), 4);
    }

    [Fact]
    public void TruthEyeDilatesTwitchesAndPulses()
    {
        // Master shake is 1, so the shake that the pulse starts can show a non-zero offset.
        ScreenShake.SetMasterShake(1);
        Make<ScreenShake>();
        Material post = Make<PostprocessingControl>(p => p.postMaterial = mat()).postMaterial;
        GameObject tw = new GameObject(), lerp = new GameObject();
        Animator anim = Make<Animator>();
        TruthEye eye = Make<TruthEye>(e => { e.lookTargetTwitch = tw; e.lookTargetTwitchLerp = lerp; e.twitchLerp = 4; e.twitchMaxDist = 2;
            e.dilation = 0.7f; e.chromaCurve = AnimationCurve.Linear(0, 1, 1, 0); }, anim.gameObject);
        Host.Frame(Dt);
        // One frame plays TRUTH_Dilation on layer 2 at the dilation value 0.7, with rot_speed at
        // 0.4.
        Assert.Equal(("TRUTH_Dilation", 2, 0.7f, 0.4f), (anim.CurrentState, anim.CurrentStateLayer, anim.CurrentStateTime, anim.GetFloat("rot_speed")));
        // twitchLerp 4 times Dt 0.125 gives 0.5, so lerp ends halfway toward tw.
        Assert.Equal(tw.transform.position * 0.5f, lerp.transform.position);
        eye.PulseChromatic(); Host.Frame(Dt);
        Assert.NotEqual(Vector3.zero, ScreenShake.instance.GetOffset());
        // Counting the earlier frame, 1.5 s have passed since the pulse.
        Host.Run(1.375f, Dt); Assert.Equal(0.5f, post.GetFloat("_Chromatic"), 4);
        GameConfig.gameConfig.chromatic = false;
        // With chromatic off, the pulse sets _Chromatic to 0 at once, without waiting for a frame.
        eye.PulseChromatic(); Assert.Equal(0f, post.GetFloat("_Chromatic"));
    }

    [Fact]
    public void TruthLinesPulseInTurnAndShrink()
    {
        LineRenderer[] l = { Make<LineRenderer>(), Make<LineRenderer>() };
        Make<TruthParticleLines>(t => { t.lines = l; t.maxRadius = 10; });
        Host.Frames(2, Dt);
        // Two frames in, the first line's outer point and width are checked; four frames later,
        // the second line's inner point is checked.
        Assert.Equal(3.75f, l[0].GetPosition(1).magnitude, 3);
        Assert.Equal(5.4f, l[0].startWidth, 3);
        Host.Frames(4, Dt); Assert.Equal(6.25f, l[1].GetPosition(0).magnitude, 3);
    }

    [Fact]
    public void PreEyeAndCorpseDissolve()
    {
        var skin = Make<SkinnedMeshRenderer>();
        Make<TruthPreEye>(p => { p.mesh = skin; p.startDissolve = 1; p.curve = line; p.tween = 0.25f; });
        var body = Make<SkinnedMeshRenderer>(x => x.sharedMaterial = mat());
        var dust = Make<ParticleSystem>();
        var g = Make<GravediggerCorpse>(c => { c.maxTime = 2; c.particleSys = dust; });
        body.transform.SetParent(g.transform);
        Host.Frame(Dt);
        var block = new MaterialPropertyBlock();
        // The pre-eye's value is read back from a property block, not from the material.
        skin.GetPropertyBlock(block);
        Assert.Equal(0.75f, block.GetFloat("_Dissolve"));
        // Triggering twice must still post only one GravediggerDissolve event. Four frames are 0.5
        // s of the 2 s maxTime, which gives _SliceAmount 0.25.
        g.Trigger(); g.Trigger(); Host.Frames(4, Dt);
        Assert.True(body.material.GetFloat("_SliceAmount") == 0.25f && dust.isPlaying);
        Assert.Single(AkSoundEngine.PostedEvents, e => e.eventName == "GravediggerDissolve");
    }

    [Fact]
    public void PoiViewerTurnsTheHeadThenFadesTheWeight()
    {
        AILookAtIK ik = Make<AILookAtIK>(x => x.head = new GameObject().transform);
        Transform head = ik.head;
        head.SetParent(ik.transform);
        Make<PoiViewer>(p => p.lookIk = ik);
        // Thirty frames of LookAt toward +x at 1/60 s turn the head a full 90 degrees.
        for (int i = 0; i < 30; i++) { PoiViewer.instance.LookAt(new Vector3(10, 0, 0), 1); Host.Frame(1 / 60f); }
        // turn(0) reads the angle without advancing time.
        float turn(int frames) { Host.Frames(frames, 1 / 60f); return Vector3.Angle(Vector3.forward, head.forward); }
        Assert.Equal(90, turn(0), 1);
        // Once the calls stop, the head turns back: partway after 10 frames, and to forward after
        // 20 more.
        Assert.InRange(turn(10), 10, 80);
        Assert.Equal(0, turn(20), 1);
    }

    [Fact]
    public void CorpseDragStepsAndDimsTheScene()
    {
        // The camera is tagged MainCamera; its backgroundColor is checked after the step.
        Camera cam = Make<Camera>(c => c.tag = "MainCamera");
        Transform s = new GameObject().transform, e = new GameObject().transform, mv = new GameObject().transform;
        e.localPosition = new Vector3(10, 0, 0);
        var d = Make<LodCorpseDrag>(x => { x.start = new[] { s }; x.end = new[] { e }; x.mover = new[] { mv }; x.stepPower = 2; x.friction = 4; });
        // One step with stepPower 2 and friction 4 runs for 32 frames of 0.02 s. It should move
        // the mover 5.2 of the 10 units toward end and dim the scene's ambient and background
        // colours.
        d.StartStep(); Host.Frames(32, 0.02f);
        Assert.Equal(5.2f, mv.localPosition.x, 2);
        Assert.Equal((new Color(0.4f, 0.4f, 0.4f, 1), new Color(0.15f, 0.15f, 0.15f, 1)), (RenderSettings.ambientLight, cam.backgroundColor));
    }

    [Fact]
    public void TearSoundsWhenParticlesRise()
    {
        var p = Make<ParticleSystem>();
        var t = Make<TearTracker>();
        p.transform.SetParent(t.transform);
        p.particleCount = 3; Host.Frames(2, 0.02f);
        // A rise to 3 particles followed by a drop to 2 should post the tear sound exactly once.
        p.particleCount = 2; Host.Frame(0.02f);
        Assert.Single(AkSoundEngine.PostedEvents, e => e.eventName == "Gravedigger_FightIntro_Tear");
        // A particle collision posts a second event.
        t.SendMessage("OnParticleCollision", t.gameObject); Host.Frame(0.02f);
        Assert.Equal(2, AkSoundEngine.PostedEvents.Count);
    }
}
