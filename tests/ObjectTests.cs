/*
 * Tests for level objects, each built on a player scene from the Scene helper and run at 60 frames
 * a second. They cover a shockwave bullet that flies, shakes the screen and hurts the player; a
 * sewer that opens, pulses and moves the player out; a boulder held until triggered; and an NPC
 * that speaks two lines on a timer and then activates objects. The talk helper sets up the NPC and
 * moves the player onto it, and both auto-talk tests time their checks from that meeting.
 */
using UnityEngine;
using Xunit;

public class ObjectTests : GameTest
{
    const float dt = 1f / 60f;

    [Fact]
    public void ShockwaveFliesShakesAndHurtsThePlayer()
    {
        PlayerGlobal p = Scene.Player();
        new GameObject("Shake").AddComponent<ScreenShake>();
        ShockwaveBullet b = Scene.Target<ShockwaveBullet>(new Vector3(-4, 0, 0));
        b.GetComponent<Collider>().isTrigger = true;
        b.gameObject.AddComponent<GroundSensor>();
        b.wwiseEventId = "WaveGo"; b.wwiseEventIdDestroy = "WaveEnd";
        // In 0.2 s the wave moves two units, from x = −4 to −2, and posts only its launch event.
        b.Shoot(Vector3.right, 0.5f);
        Host.Run(0.2f, dt);
        Assert.True(Scene.Posted("WaveGo") && !Scene.Posted("WaveEnd"));
        Assert.Equal(-2f, b.transform.position.x, 3);
        // While the wave flies, the screen shake offset is not zero.
        Assert.NotEqual(Vector3.zero, ScreenShake.instance.GetOffset());
        Assert.Equal(5, p.GetHealth());
        Host.Run(0.2f, dt);     // flies into the player
        // The hit takes one of the player's five health and posts the destroy event; the destroyed
        // wave compares equal to null.
        Assert.True(p.GetHealth() == 4 && b == null && Scene.Posted("WaveEnd"));
    }

    [Fact]
    public void SewerEntersPulsesAndExitsPlayerToTheGrate()
    {
        PlayerGlobal p = Scene.Player();
        CameraRotationControl cam = new GameObject("Rig").AddComponent<CameraRotationControl>();
        Animator pack = new GameObject("Backpack").AddComponent<Animator>();
        pack.gameObject.AddComponent<JeffersonBackpack>();
        MeshRenderer r = new GameObject("Glow").AddComponent<MeshRenderer>();
        r.sharedMaterial = new Material(Shader.Find("Standard"));
        SewerControl sc = Scene.Target<SewerControl>(new Vector3(4, 0, 0));
        BoxCollider box = sc.gameObject.AddComponent<BoxCollider>();
        sc.spanId = "sewer_t"; sc.sewerRoot = r.gameObject; sc.grate = new GameObject("Grate").transform;
        sc.spin = sc.playerExit = AnimationCurve.Linear(0, 0, 1, 1);
        sc.rotateMax = 60; sc.moveCamera = true; sc.cameraRotation = new Vector3(0, 90, 0);
        Host.Frame(dt);
        // The sewer root stays hidden until the sewer is entered.
        Assert.False(r.enabled);
        sc.EnterSewer();
        Host.Run(1.5f, dt);
        // After entering, the root shows, the collider becomes a trigger, the backpack gets its
        // sewer trigger and the span id is saved as unlocked.
        Assert.True(r.enabled && box.isTrigger && pack.IsTriggerSet("sewer") && GameSave.GetSaveData().IsKeyUnlocked("sewer_t"));
        Assert.InRange(r.material.GetFloat("_Radius"), 8.5f, 9f);
        // Along the linear spin curve the grate turns to rotateMax, 60 degrees, and the camera rig
        // turns to cameraRotation's yaw of 90.
        Assert.Equal(60f, sc.grate.localEulerAngles.x, 1);
        Assert.Equal(90f, cam.transform.eulerAngles.y, 1);
        sc.Trigger();
        Host.Frame(dt);
        // Triggering the exit pauses player input on the next frame.
        Assert.True(p.InputPaused());
        Host.Run(1f, dt);
        // After a second, input is back, the collider is solid again and the root is hidden.
        Assert.False(p.InputPaused() || box.isTrigger || r.enabled);
        // The player ends at the sewer's position raised by 0.1.
        Assert.Equal(new Vector3(4, 0.1f, 0), p.transform.position);
        Assert.Equal(0f, cam.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void BoulderHoldsUntilTriggered()
    {
        Rigidbody body = new GameObject("Boulder").AddComponent<Rigidbody>();
        body.isKinematic = true;
        body.velocity = Vector3.forward;
        BoulderPush b = body.gameObject.AddComponent<BoulderPush>();
        Host.Run(0.5f, dt);
        // While held, the body stays at the origin despite its velocity.
        Assert.Equal(Vector3.zero, body.position);
        b.Trigger();
        Host.Run(0.5f, dt);
        // After Trigger, the set velocity of 1 a second carries it 0.5 along z in 0.5 s.
        Assert.Equal(0.5f, body.position.z, 2);
    }

    // 2 lines typed at 40 a second, held 0.5 s then 1 s.
    static TMPro.TMP_Text talk(bool fromEnd, out GameObject after)
    {
        Scene.Player();
        NPCCharacter npc = Scene.Target<NPCCharacter>(new Vector3(3, 0, 0));
        npc.GetComponent<Collider>().isTrigger = true;
        npc.dialogueId = "ctxt_trinkets_active";
        npc.speechBubble = new GameObject("Bubble");
        npc.speechText = npc.speechBubble.AddComponent<TMPro.TextMeshPro>();
        NPCAutoTalk t = npc.gameObject.AddComponent<NPCAutoTalk>();
        // Only the first line gets a specific hold; the second holds the 1 s given above.
        t.holdTimeSpecific = new[] { 0.5f };
        t.fromEndOfText = fromEnd;
        t.activateObjects = new[] { after = new GameObject("After") };
        after.SetActive(false);
        Host.Run(0.48f, dt);
        PlayerGlobal.instance.transform.position = npc.transform.position;     // met at the next physics step
        Host.Frame(dt);
        return npc.speechText;
    }

    [Fact]
    public void AutoTalkAdvancesAfterHoldTimesThenActivates()
    {
        TMPro.TMP_Text text = talk(false, out GameObject after);
        Host.Run(0.45f, dt);
        // At 40 characters a second, 0.45 s types 18 characters: "A trinket from you".
        Assert.Equal("A trinket from you", text.text);
        Host.Run(0.1f, dt);
        // The 0.5 s hold counts from the start of the line, so it ends before the line is fully
        // typed and the next line begins.
        Assert.Equal("  ", text.text);
        Host.Run(0.9f, dt);
        Assert.True(text.gameObject.activeSelf && !after.activeSelf);
        Host.Run(0.1f, dt);
        // The second line's 1 s hold runs to about 1.5 s. Then the bubble text hides and the After
        // object shows.
        Assert.True(!text.gameObject.activeSelf && after.activeSelf);
    }

    [Fact]
    public void AutoTalkFromEndOfTextHoldsAfterTheLineIsTyped()
    {
        TMPro.TMP_Text text = talk(true, out GameObject after);
        Host.Run(1.15f, dt);
        // The 28-character line takes 0.7 s to type and then holds for 0.5 s, so at 1.15 s it is
        // still complete.
        Assert.Equal("A trinket from your travels.", text.text);
        Host.Run(0.1f, dt);
        // Past 1.2 s the next line has begun.
        Assert.Equal("  ", text.text);
    }
}
