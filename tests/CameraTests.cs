/*
 * Tests the camera behaviours: the third-person camera's follow, orbit and lock-on framing, the
 * follow rig with focus objects, CameraBox's inner and outer points, FOV copying and billboards,
 * rotation zones, screen shake through a Cinemachine virtual camera, and the depth-of-field focus
 * list. Most tests set a follow speed of 60 so one 1/60 s frame moves things all the way, letting
 * positions be checked exactly after a frame or two.
 */
using System.Reflection;
using Cinemachine;
using InControl;
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    /// <summary>
    /// At 1/60, a speed of 60 gives a per-frame fraction of exactly 1.
    /// </summary>
    const float Dt = 1f / 60f;

    static Camera mainCamera(Vector3 pos)
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.transform.position = pos;
        return go.AddComponent<Camera>();
    }

    static CameraMovementControl rig(Transform target)
    {
        var go = new GameObject("Rig");
        // Built inactive so the component first activates with its target already set.
        go.SetActive(false);
        var r = go.AddComponent<CameraMovementControl>();
        r.target = target;
        go.SetActive(true);
        return r;
    }

    static void near(Vector3 expected, Vector3 actual, float tolerance = 0.01f) =>
        Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + " got " + actual);

    [Fact]
    public void ThirdPersonFollowsAtItsDistanceOrbitsByRightStickAndFramesLockOn()
    {
        new GameObject("Buttons").AddComponent<Buttons>();
        var pad = new InputDevice("pad");
        InputManager.AttachDevice(pad);
        var track = new GameObject("Track").transform;
        var cam = new GameObject("Cam").AddComponent<CamThirdPerson>();
        cam.trackTransform = track;
        cam.transform.position = new Vector3(0, 1, -25);
        cam.followDist = 10;
        cam.followSpeed = 60;   // one frame's fraction is 1: the camera snaps
        cam.speed = 90;
        Host.Frame(Dt);
        // Pulled in to followDist 10 from the track at the origin, keeping its height 1 and facing
        // +z.
        near(new Vector3(0, 1, -10), cam.transform.position);
        near(Vector3.forward, cam.transform.forward);

        pad.RightStick.Set(1, 0);
        Host.Frames(20, Dt);
        Vector3 flat = cam.transform.position - new Vector3(0, 1, 0);
        // Orbiting keeps the distance 10 from the track point (0,1,0).
        Assert.Equal(10f, flat.magnitude, 2);
        Assert.True(Vector3.Angle(Vector3.back, flat) > 20f);   // yawed round the target

        pad.RightStick.Set(0, 0);
        Host.Frame(Dt);
        cam.lockedOnTransform = new GameObject("Foe").transform;
        cam.lockedOnTransform.position = new Vector3(10, 1, 0);
        Host.Frame(Dt);
        Vector3 mid = new Vector3(5, 1, 0);
        // With a lock-on it stays 10 from the point halfway to the foe, (5,1,0), and faces it.
        Assert.Equal(10f, (cam.transform.position - mid).magnitude, 2);
        near((mid - cam.transform.position).normalized, cam.transform.forward);
    }

    [Fact]
    public void RigFollowsLeansToFocusObjectsAndHoldsWhenDisabled()
    {
        var player = new GameObject("Player").transform;
        player.position = new Vector3(10, 0, 0);
        CameraMovementControl r = rig(player);
        r.followSpeed = 60;
        Host.Frame(Dt);
        near(new Vector3(10, 0, 0), r.transform.position);
        // The focus point is 1 above the target.
        near(new Vector3(10, 1, 0), r.GetFocusPos());

        var boss = new GameObject("Boss").AddComponent<CameraFocusObject>();
        boss.transform.position = new Vector3(20, 0, 0);
        boss.strength = 0.5f;
        Host.Frame(Dt);
        // Strength 0.5 pulls the rig halfway from the player at x 10 to the boss at x 20: x 15.
        near(new Vector3(15, 0, 0), r.transform.position);

        r.enabled = false;
        player.position = Vector3.zero;
        Host.Frame(Dt);
        // A disabled rig holds its place.
        near(new Vector3(15, 0, 0), r.transform.position);
    }

    [Fact]
    public void CameraBoxFindsInnerAndOuterPointsAroundTheFocus()
    {
        var player = new GameObject("Player").transform;
        player.position = new Vector3(6, -1, 0);   // focus at (6, 0, 0)
        rig(player).followSpeed = 60;
        var zone = new GameObject("Zone");
        zone.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
        zone.AddComponent<CameraBox>().falloff = 10;
        Host.Frames(2, Dt);
        BoxCollider[] boxes = zone.GetComponents<BoxCollider>();
        // CameraBox adds a second box grown by the falloff on x and z: 2 + 2 × 10 = 22, with y
        // left at 2.
        Assert.Equal(new Vector3(22, 2, 22), boxes[1].size);
        FieldInfo inner = typeof(CameraBox).GetField("inner", BindingFlags.NonPublic | BindingFlags.Instance);
        FieldInfo outer = typeof(CameraBox).GetField("outer", BindingFlags.NonPublic | BindingFlags.Instance);
        // Toward the focus at (6,0,0), the inner box (half size 1) gives x 1 and the grown box
        // (half size 11) gives x 11.
        near(new Vector3(1, 0, 0), (Vector3)inner.GetValue(zone.GetComponent<CameraBox>()));
        near(new Vector3(11, 0, 0), (Vector3)outer.GetValue(zone.GetComponent<CameraBox>()));
    }

    [Fact]
    public void CopyFovAndBillboardFollowTheMainCamera()
    {
        Camera main = mainCamera(new Vector3(0, 0, -10));
        main.fieldOfView = 40;
        var copy = new GameObject("UICam");
        copy.AddComponent<Camera>();
        copy.AddComponent<CameraCopyFov>().mainCam = main;
        var board = new GameObject("Board").AddComponent<BillboardRotation>();
        board.transform.position = new Vector3(10, 0, 0);
        board.scaleWobble = 1;
        board.scaleSpeed = Mathf.PI / 2 * 60;   // sin of scale reaches 1 after one frame
        Host.Frame(Dt);
        Assert.Equal(40f, copy.GetComponent<Camera>().fieldOfView);
        // The board turns to face the camera: from (10,0,0) toward (0,0,-10).
        near(new Vector3(-10, 0, -10).normalized, board.transform.forward);
        // Scale 1 plus wobble 1 × sin 1 = 2.
        near(new Vector3(2, 2, 2), board.transform.localScale);
    }

    [Fact]
    public void RotationZonesTurnTheCameraOncePerZoneWithTheirJingle()
    {
        var cr = new GameObject("CamRot").AddComponent<CameraRotationControl>();
        var player = new GameObject("Player") { tag = "Player" }.AddComponent<Rigidbody>();
        player.gameObject.AddComponent<BoxCollider>();
        player.position = Vector3.left * 10;
        CameraRotationPointSimple zone(float angle)
        {
            var go = new GameObject("Zone");
            // Zone a sits at x 9, zone b at x 0; the player starts at x -10, outside both.
            go.transform.position = Vector3.right * angle / 10;
            go.AddComponent<BoxCollider>().isTrigger = true;
            var z = go.AddComponent<CameraRotationPointSimple>();
            z.rotationTarget = angle;
            z.speed = 2;
            z.wwiseSoundTrigger = "Cam_Jingle";
            return z;
        }
        void walk(Component into) { player.position = into.transform.position; Host.Frames(2, Dt); }
        CameraRotationPointSimple a = zone(90), b = zone(0);
        Host.Frame(Dt);

        Scene.Target<Rigidbody>(b.transform.position);   // a rock rolling into b turns nothing
        Host.Frames(2, Dt);
        Assert.False(cr.IsRotating());
        walk(a);
        Assert.True(cr.IsRotating());
        walk(b);   // refused while turning: b may retry
        Assert.True(Logged("Camera rotation refused"));
        Host.Run(0.6f, Dt);
        Assert.False(cr.IsRotating());
        Assert.Equal(90f, cr.transform.eulerAngles.y, 1);

        walk(a);   // the zone that last turned it does nothing
        Assert.False(cr.IsRotating());
        walk(b);
        Host.Run(0.6f, Dt);
        Assert.Equal(0f, Mathf.DeltaAngle(0, cr.transform.eulerAngles.y), 1);
        walk(a);   // turns again, the jingle played once only
        Assert.True(cr.IsRotating());
        Assert.Single(AkSoundEngine.PostedEvents, e => e.eventName == "Cam_Jingle");

        cr.RotateTo(new Vector3(30, 45, 0), 4);   // RotateTo and Reset take over a running turn
        Host.Run(0.3f, Dt);
        near(new Vector3(30, 45, 0), cr.transform.eulerAngles, 0.1f);
        cr.Reset(4);
        Host.Run(0.3f, Dt);
        near(Vector3.zero, cr.transform.eulerAngles, 0.1f);
    }

    [Fact]
    public void VirtualCameraAddsTheShakeOffsetAtTheAimStage()
    {
        // The master shake is static, so it is set here and restored at the end.
        ScreenShake.SetMasterShake(1);
        var shake = new GameObject("Shake").AddComponent<ScreenShake>();
        var vcamGo = new GameObject("VCam");
        vcamGo.transform.rotation = Quaternion.Euler(0, 90, 0);
        vcamGo.AddComponent<CinemachineVirtualCamera>();
        vcamGo.AddComponent<VirtualScreenShake>();
        Camera main = mainCamera(Vector3.zero);
        main.gameObject.AddComponent<CinemachineBrain>();

        ScreenShake.ShakeXY(10, 0, 10, 2);
        Host.Frame(0.02f);
        Assert.Equal(Vector3.zero, shake.GetOffset());   // two steps of delay
        Host.Frame(0.02f);
        Host.Frame(0.02f);
        Vector3 offset = shake.GetOffset();
        // The offset is along x only and no larger than 10 × 0.01 × 9/10 = 0.09.
        Assert.True(offset.x != 0 && Mathf.Abs(offset.x) <= 10 * 0.01f * 9 / 10 && offset.y == 0 && offset.z == 0);
        // The main camera moves by the offset turned by the virtual camera's 90° yaw.
        near(Quaternion.Euler(0, 90, 0) * offset, main.transform.position, 1e-5f);

        ScreenShake.Shake(1, 100);   // weaker than the running shake: ignored
        Host.Run(0.2f, 0.02f);
        // By 0.2 s the shake has ended and the camera is back at the origin.
        Assert.Equal(Vector3.zero, shake.GetOffset());
        near(Vector3.zero, main.transform.position, 1e-5f);

        ScreenShake.SetMasterShake(0);
        ScreenShake.ShakeVector(Vector3.right, 30, 12);
        Host.Frame(0.02f);
        // With master shake 0, even a strong shake gives no offset.
        Assert.Equal(Vector3.zero, shake.GetOffset());
        ScreenShake.SetMasterShake(1);
    }

    [Fact]
    public void DofFocusListStepsTheFocusThenClearsIt()
    {
        var list = new GameObject("Dof").AddComponent<DofFocusList>();
        Transform a = new GameObject("A").transform, b = new GameObject("B").transform;
        a.position = new Vector3(0, 0, 5);
        b.position = new Vector3(0, 0, 8);
        list.dofFocus = new[] { a, b };
        list.speed = 60;
        list.NextDofFocus();   // no PostprocessingControl: the list stays at its start

        var pp = mainCamera(Vector3.zero).gameObject.AddComponent<PostprocessingControl>();
        // The material lets the focus distance written by PostprocessingControl be read back.
        pp.postMaterial = new Material(Shader.Find("Post"));
        var player = new GameObject("Player").transform;
        // The rig's focus is 1 above the player: (0,0,3), 3 from the camera.
        player.position = new Vector3(0, -1, 3);
        rig(player).followSpeed = 60;
        float[] seen = new float[3];
        for (int i = 0; i < 3; i++)
        {
            list.NextDofFocus();
            Host.Frames(2, Dt);
            seen[i] = pp.postMaterial.GetFloat("_FocusDistance");
        }
        Assert.Equal(new[] { 5f, 8f, 3f }, seen);   // past the end: the rig's focus
    }
}
