/*
 * Drives the Betty boss fight frame by frame and through her animation event methods, checking the
 * AI state she reaches, the player's health, and the impacts, icicles and snowballs she spawns.
 * arena builds the fight as a scene would and runs one frame so the components start; state reads
 * the private AI state by reflection and count tallies spawned copies. The tests call the
 * animation events in the order the animations would fire them, then run enough frames for the
 * timers between them to expire.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class BossTests : GameTest
{
    /// <summary>
    /// Fifty steps per second; the run lengths below are timer values plus one such step.
    /// </summary>
    const float dt = 0.02f;
    Betty b;
    Animator anim;
    DamageablePlayer hp;

    // The arena as a scene holds it: player, wall, Betty with her parts and prefabs.
    void arena(bool active = true)
    {
        PlayerGlobal p = Scene.Player();
        hp = p.GetComponent<DamageablePlayer>();
        // Only the Default layer is solid, the layer the wall is on.
        new GameObject("Globals").AddComponent<Globals>().solidLayersIncHookshot = LayerMask.GetMask("Default");
        BoxCollider wall = new GameObject("Wall").AddComponent<BoxCollider>();
        // The wall is 1 thick and centred at z 20, so its near face is at z 19.5.
        wall.size = new Vector3(100, 10, 1); wall.transform.position = new Vector3(0, 0, 20);
        GameObject go = new GameObject("Betty") { layer = LayerMask.NameToLayer("Enemy") };
        // She starts 8 behind the room centre, which sits at the origin.
        go.transform.position = new Vector3(0, 0, -8);
        go.AddComponent<Rigidbody>();
        go.AddComponent<CapsuleCollider>();
        go.AddComponent<CharacterMovementControl>();
        go.AddComponent<DamageableCharacter>().maxHealth = 100;
        anim = child(go, "Model", Vector3.zero).gameObject.AddComponent<Animator>();
        b = go.AddComponent<Betty>();
        b.active = active;
        b.roomCentre = new GameObject("Centre").transform;
        b.roomSize = 20; b.roomSizeCollisions = 25;
        b.timeBetweenMeleeAttacks = 0.5f; b.timeBetweenMeleeLastAttacks = 1; b.dashSpeed = 30;
        b.leftHandT = child(go, "LeftHand", new Vector3(-2, 0, 3));
        b.rightHandT = child(go, "RightHand", new Vector3(2, 0, 3));
        b.rollingHitbox = child(go, "Roller", new Vector3(0, 0, 2));
        b.snowballBone = child(go, "Bone", new Vector3(0, 5, 0));
        b.rollerDustParticles = child(go, "Dust", Vector3.zero).gameObject.AddComponent<ParticleSystem>();
        b.impactPrefab = Host.Prefab("Impact");
        b.smallImpactPrefab = Host.Prefab("SmallImpact");
        b.jumpCurve = AnimationCurve.Linear(0, 0, 1, 1);
        (b.iciclePrefab = Host.Prefab("Icicle")).AddComponent<Icicle>();
        (b.snowballPrefab = Host.Prefab("Snowball")).AddComponent<Rigidbody>();
        b.snowballPrefab.AddComponent<Bullet>();
        // One frame so the components initialise before any test touches them.
        Host.Frame(dt);
    }

    static Transform child(GameObject p, string n, Vector3 at) { Transform t = new GameObject(n).transform; t.SetParent(p.transform); t.localPosition = at; return t; }

    /// <summary>
    /// GetState is non-public on AI_Brain, so it is invoked by reflection on Betty.
    /// </summary>
    AIState state => (AIState)typeof(AI_Brain).GetMethod("GetState", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(b, null);
    Vector3 pos => b.transform.position;
    /// <summary>
    /// Only instantiated copies carry the "(Clone)" suffix, so the prefabs themselves are not
    /// counted.
    /// </summary>
    static int count(string name) => System.Array.FindAll(Object.FindObjectsOfType<Transform>(), t => t.name == name + "(Clone)").Length;

    [Fact]
    public void ActivatedFightPunchesThenJumpSlamsOntoPlayer()
    {
        arena(false);
        b.musicKey = new GameObject("Music").AddComponent<BaseKey>();
        b.musicKey.id = "music";
        Host.Run(1, dt);
        Assert.Equal(AIState.Wait, state);
        b.DoActivateTrigger();
        // The second trigger must not restart the fight: the intro event is posted once.
        b.DoActivateTrigger();
        Assert.Single(AkSoundEngine.PostedEvents.FindAll(e => e.eventName == "BettyBossStart_NoIntro"));
        // The first blow comes before she has looked for the player: a swipe; then punches.
        Assert.False(anim.GetBool("infront"));
        b.Anim_StartSlash(); b.Anim_SwipeStart(1); b.Anim_ImpactSlash(); b.Anim_EndSlashSparks(); b.Anim_EndSlash();
        Host.Run(0.5f, dt);
        // Two punches, left hand then right; the waits are 0.5 (timeBetweenMeleeAttacks) and then
        // 1 (timeBetweenMeleeLastAttacks), each plus one step.
        for (int i = 0; i < 2; i++)
        {
            Assert.Equal(AIState.Slam, state);
            Assert.True(anim.GetBool("infront") && anim.GetBool("right_hand") == (i == 1));
            b.Anim_PunchDrop(); Host.Frame(dt); b.Anim_PunchSlam();
            Assert.Equal(AIState.Attack, state);
            Host.Run(0.52f + i * 0.5f, dt);
        }
        // One small impact per punch slam.
        Assert.Equal(2, count("SmallImpact"));
        Assert.Equal(AIState.JumpSlam, state);
        Assert.True(anim.GetBool("doublepunch"));
        b.Anim_PunchJump();
        Host.Run(0.8f, dt);
        // After the 0.8 s jump she lands on the player at the origin.
        Assert.Equal(Vector3.zero, pos);
        b.Anim_DoublePunchSlam();
        Assert.Equal(1, count("Impact"));
        b.Anim_DoublePunchEnd();
        Assert.Equal(AIState.DecideAttack, state);
        Host.Frames(2, dt);
        Assert.Equal(AIState.Slam, state);
    }

    /// <summary>
    /// Moves both and runs one frame so Betty reads the new positions.
    /// </summary>
    void at(Vector3 boss, Vector3 player) { b.transform.position = boss; PlayerGlobal.instance.transform.position = player; Host.Frame(dt); }
    /// <summary>
    /// The blow lands at her own position, so damage alone decides her phase.
    /// </summary>
    void hit(float dmg) => b.GetComponent<DamageableCharacter>().ReceiveDamage(dmg, 0, pos, pos);

    [Fact]
    public void SwipeHurtsPlayerInReachThenHopsAwayInRoom()
    {
        arena();
        at(pos, new Vector3(-4, 0, -8));
        b.Anim_StartSlash(); b.Anim_ImpactSlash(); b.Anim_SwipeStart(1);
        Host.Frames(3, dt);
        // Three frames after each swipe start the player has lost one more point: 5, then 4.
        Assert.Equal(5, hp.GetHealth());
        b.Anim_SwipeStart(0);
        Host.Frames(3, dt);
        Assert.Equal(4, hp.GetHealth());
        b.Anim_EndSlashSparks(); b.Anim_EndSlash();
        Host.Run(0.52f, dt);
        Assert.Equal(AIState.BackStep, state);
        b.Anim_HopInAir();
        // The hop is capped at 12 from her start (0,0,-8): the target (11.96,0,-8.96) is about
        // 12.0 away.
        Host.Run(0.4f, dt);
        // Away from the player toward the room's ring (20), at most 12 from her start.
        Assert.True((pos - new Vector3(11.96f, 0, -8.96f)).magnitude < 0.02f);
        b.Anim_HopLand();
        Assert.Equal(AIState.PrepAttack, state);
        Assert.True(anim.GetBool("roar"));
    }

    [Fact]
    public void TurnsTowardPlayerOnlyWhilePunchDrops()
    {
        arena();
        at(pos, new Vector3(-8, 0, -8));
        b.Anim_PunchDrop();
        Host.Run(0.5f, dt);
        Assert.True(Vector3.Dot(b.transform.forward, Vector3.left) > 0.99f);
        at(pos, new Vector3(8, 0, -8));
        Host.Run(0.5f, dt);
        // The turning stopped with the punch drop, so the player moving to her right leaves her
        // facing left.
        Assert.True(Vector3.Dot(b.transform.forward, Vector3.left) > 0.99f);
    }

    [Fact]
    public void MegaDashRollsOverPlayerIntoWallThenStunned()
    {
        arena();
        at(pos, Vector3.zero);
        b.SetState(AIState.MegaDashPrep);
        // These two events end the dash preparation; the loop then allows up to 100 frames (2 s)
        // of rolling.
        b.Anim_JumpSpin(); b.Anim_SpinStartLand();
        for (int i = 0; i < 100 && state == AIState.MegaDash; i++) Host.Frame(dt);
        Assert.Equal(AIState.Stunned, state);
        Assert.Equal(4, hp.GetHealth());
        // She stops short of the wall's face at 19.5, having rolled over the player once (health
        // 4) and made two impacts.
        Assert.True(anim.GetBool("endmegadash") && pos.z > 15 && pos.z < 16.5f);
        Assert.Equal(2, count("Impact"));
        Host.Run(0.8f, dt);
        // Over 0.8 s she is knocked back to z 5 to 6.5, facing toward -z.
        Assert.InRange(pos.z, 5, 6.5f);
        Assert.True(Vector3.Dot(b.transform.forward, Vector3.back) > 0.99f);
        b.Anim_MegaDashCollideEnd();
        Assert.Equal(AIState.Wait, state);
        Host.Run(0.56f, dt);
        Assert.Equal(AIState.Slam, state);
    }

    // Player far off: phase one jump slams (within the room), phase two throws first.
    [Fact]
    public void FarPlayerDrawsJumpSlamInPhaseOneSnowballInTwo()
    {
        arena();
        GameRoom room = new GameObject("Room").AddComponent<GameRoom>();
        room.contents = new GameObject("Contents");
        BoxCollider area = room.gameObject.AddComponent<BoxCollider>();
        (area.size, area.isTrigger) = (Vector3.one * 100, true);
        at(new Vector3(0, 0, -15), new Vector3(0, 0, -40));
        b.SetState(AIState.DecideAttack);
        Host.Frames(2, dt);
        Assert.Equal(AIState.JumpSlam, state);
        b.Anim_PunchJump();
        Host.Run(0.8f, dt);
        // She lands at z -25, not at the player's -40.
        Assert.Equal(new Vector3(0, 0, -25), pos);
        b.Anim_DoublePunchSlam(); b.Anim_DoublePunchEnd();
        Assert.Equal(0, count("Icicle"));
        // Half her 100 health puts her in phase two.
        hit(50);
        b.SetState(AIState.DecideAttack);
        Host.Frame(dt);
        Assert.Equal(AIState.Throw, state);
        // The second spawn adds no ball: one snowball exists.
        b.Anim_SpawnSnowball(); b.Anim_SpawnSnowball();
        Bullet ball = Object.FindObjectOfType<Bullet>();
        Assert.Equal(1, count("Snowball"));
        Assert.Equal(b.snowballBone, ball.transform.parent);
        b.Anim_ThrowSnowball();
        // Thrown, the ball leaves her bone for the room's contents object.
        Assert.Equal(room.contents.transform, ball.transform.parent);
        Vector3 from = ball.transform.position;
        Host.Run(0.56f, dt);
        Assert.True(Vector3.Dot(ball.transform.position - from, b.transform.forward) > 5);
        Assert.Equal(AIState.JumpSlam, state);
    }

    [Fact]
    public void PhaseThreeDefendsAtCentreUnderIcicles()
    {
        arena();
        // 80 of 100 damage puts her in phase three, which defends.
        hit(80);
        b.SetState(AIState.DecideAttack);
        Host.Frame(dt);
        Assert.Equal(AIState.PrepDefend, state);
        b.Anim_HopInAir();
        Host.Run(0.4f, dt);
        Assert.Equal(Vector3.zero, pos);
        b.Anim_HopLand();
        Assert.Equal(AIState.Defend, state);
        Assert.True(anim.GetBool("megaslam"));
        b.Anim_FistSlam(1);
        Assert.Equal(1, count("SmallImpact"));
        // One fist slam makes four icicles; they outlast 1.9 s and are gone by 2.1 s.
        Assert.Equal(4, count("Icicle"));
        Host.Run(1.9f, dt);
        Assert.Equal(4, count("Icicle"));
        Host.Run(0.2f, dt);
        Assert.Equal(0, count("Icicle"));
    }

    [Fact]
    public void DeathStopsBossRaisesSoulAndFlashes()
    {
        arena();
        SoulEmerge soul = new GameObject("Soul").AddComponent<SoulEmerge>();
        (soul.soul = new GameObject("Light")).SetActive(false);
        soul.cutscene = new GameObject("Ending").AddComponent<Cutscene>();
        b.endingSoul = soul;
        b.flashColor = Color.white;
        hit(100);
        Assert.True(!anim.GetBool("punch") && anim.GetBool("dead") && !b.enabled && b.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(Vector3.zero, b.GetComponent<Rigidbody>().velocity);
        Assert.True(Logged("Cutscene: Ending"));
        Assert.Equal(Color.white, ScreenFade.instance.fadeColor);
        Host.Run(2, dt);
        // The soul rises to y 3 within 2 s, to three decimals.
        Assert.Equal(3, soul.soul.transform.position.y, 3);
    }
}
