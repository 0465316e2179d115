/*
 * Runs a boss enemy through a state machine of punches, swipes, jump slams, backsteps, rolling
 * dashes, snowball throws and a floor smash, picking attacks from range, facing and a three-step
 * health phase. FixedUpdate handles physics, timers, hit tests and dash wall checks; Update drives
 * attack decisions and the tweened jumps; LateUpdate caches hand positions for both. The public
 * Anim_ methods advance the sequence at fixed points of each move, usually through SetState, whose
 * override sets up each state's data on entry. While airborne, setInAir disables every cached
 * collider and makes the body kinematic, so jumps move the transform directly along jumpCurve.
 */
using UnityEngine;

public class Betty : AI_Brain
{
	public Transform roomCentre;
	public float roomSize;
	public float roomSizeCollisions;

	public float timeBetweenMeleeAttacks;
	public float timeBetweenMeleeLastAttacks;

	public float dashSpeed;

	public Transform leftHandT;
	public Transform rightHandT;

	public GameObject impactPrefab;
	public GameObject smallImpactPrefab;
	public ParticleSystem sparkParticles;
	public ParticleSystem rollerDustParticles;

	public AnimationCurve jumpCurve;

	public GameObject iciclePrefab;

	public Transform rollingHitbox;

	public GameObject snowballPrefab;
	public Transform snowballBone;

	public TemporaryParticles shoutLines;

	bool side;
	bool canTurn;
	float turnTimer;
	float turnSpeed;

	int attackCounter;
	int attackBlockCounter;
	bool rightHand;
	bool didSwipe;

	CharacterMovementControl movement;

	Vector3 jumpStartPos;
	Vector3 jumpEndPos;

	Vector3 dashVector;

	int rollCount;
	float jumpTween;

	CameraFocusObject camFocus;

	Phase bossPhase;

	float smashFloorTimer;
	int throwCount;

	public BaseKey musicKey;

	public bool active;

	Vector3 pDiff;
	Vector3 pDiffNormalized;

	protected override void Start()
	{
		base.Start();

		movement = GetComponent<CharacterMovementControl>();
		movement.initAngle();

		camFocus = GetComponentInChildren<CameraFocusObject>();

		if ( active )
		{
			startPunches();
		}

		colliders = GetComponents<Collider>();
	}

	public void DoActivateTrigger ()
	{
		if( !active )
		{
			active = true;
			startPunches();

			if( musicKey != null && musicKey.IsLocked() )
			{
				SoundEngine.Event( "BettyBossStart_NoIntro" , gameObject );
			}
		}
	}

	/// <summary>
	/// Clears every Bool and Trigger parameter so no queued move can override "dead", then disables
	/// this component so Update and FixedUpdate stop running the state machine.
	/// </summary>
	public void OnDeath()
	{
		foreach( AnimatorControllerParameter parameter in anim.parameters )
		{
			if( parameter.type == AnimatorControllerParameterType.Bool || parameter.type == AnimatorControllerParameterType.Trigger ) 
			{
				anim.SetBool( parameter.name , false );
			}
		}

		anim.SetBool( "dead" , true );
		enabled = false;

		body.isKinematic = true;
		body.velocity = Vector3.zero;

		if( endingSoul )
		{
			endingSoul.StartCutscene();
		}

		ScreenFade.instance.SetColor( flashColor , false );
		ScreenFade.instance.FadeIn( flashFadeTime , true , null );
	}

	/// <summary>
	/// Maps health fraction to phase; the bounds are exclusive, so exactly 0.6 gives Two and 0.45
	/// also gives Two, while 0.3 gives Three.
	/// </summary>
	void calculatePhase ()
	{
		float hp = damageable.GetCurrentHealthPercent();

		if( hp > 0.6f ) bossPhase = Phase.One;
		else if( hp > 0.3f ) bossPhase = Phase.Two;
		else bossPhase = Phase.Three;
	}

	void FixedUpdate ()
	{
		if( !active ) return;

		if( stateTimer > 0 )
			stateTimer -= Time.fixedDeltaTime;

		calculatePhase();

		if( smashFloorTimer > 0 )
		{
			smashFloorTimer -= Time.fixedDeltaTime;
		}

		// Boss minus player, flattened: pDiffNormalized points from the player towards the boss,
		// which is why IsInFront and IsOnRight test for negative dots.
		pDiff = transform.position - PlayerGlobal.instance.transform.position;
		pDiff.y = 0;
		pDiffNormalized = pDiff.normalized;

		if( turnTimer > 0 )
		{
			// Inside FixedUpdate Unity reports the fixed step as Time.deltaTime, so this counts
			// down at the same rate as the other timers.
			turnTimer -= Time.deltaTime;

			if( turnTimer <= 0 )
			{
				canTurn = false;
			}
		}

		if( canTurn )
		{
			movement.UpdateRotation( Time.fixedDeltaTime*turnSpeed , pDiffNormalized , 180 );
		}

		// The hand hit test runs every physics step for as long as the swipe lasts, not once per
		// swing.
		if( isSwiping )
		{
			if( swipeSide == true )
			{
				damageTest( rightHandPos , 4 );
			}
			else
			{
				damageTest( leftHandPos , 4 );
			}
		}

		switch( GetState() )
		{
		case AIState.MegaDash:
			// Probes 4 units ahead along the dash at 1 unit above the floor; any hit on the solid
			// layers ends the roll with a wall smash before the body is moved into the wall.
			if( Physics.Linecast( transform.position + Vector3.up , transform.position + dashVector*4 + Vector3.up , Globals.instance.solidLayersIncHookshot ) )
			{
				wallSmash();
			}
			else
			{
				checkRollCollisions();

				body.velocity = dashVector*dashSpeed;

				movement.UpdateRotation( Time.fixedDeltaTime*10 , -dashVector , 180 );

				ScreenShake.Shake( 4 , 5 , 0 );

				if( RumbleShake.instance != null )
				{
					RumbleShake.instance.RumbleRanged( 0.3f , transform.position , 40 , 30 );
				}
			}
		break;

		// Generic delay set up by wait(): waitNextState and stateTimer are filled before entering
		// this state, and the transition fires once the timer reaches zero.
		case AIState.Wait:
			body.velocity = Vector3.zero;

			if( stateTimer <= 0 )
			{
				SetState( waitNextState );
			}
		break;

		case AIState.Slam:
		case AIState.BackStep:
		case AIState.PrepDefend:
		case AIState.MegaDashPrep:
		case AIState.DecideAttack:
			body.velocity = Vector3.zero;
		break;
		}
	}

	void Update ()
	{
		if( !active ) return;

		if( camFocus != null )
		{
			// Ramps camera focus by 0.25 per second; it stops once strength reaches 0.5, possibly
			// slightly past it.
			if( camFocus.strength < 0.5f )
				camFocus.strength += Time.deltaTime / 4;
		}
			
		updateSwipe();

		switch( GetState() )
		{
		case AIState.DecideAttack:
			decideAttack();
		break;

		case AIState.Attack:
			body.velocity *= 0;

			// After each punch's pause: if punches remain, a player beyond 12 units counts as out
			// of range; otherwise the boss punches again when the player is in front or the last
			// punch faced the player, and hops back otherwise. With no punches left it always jump
			// slams.
			if( stateTimer <= 0 )
			{
				if( attackCounter > 0 )
				{
					if( pDiff.magnitude > 12 )
					{
						outOfRange();
					}
					else
					{
						outOfRangeCount = 0;
						if( IsInFront() || !didSwipe )
						{
							SetState( AIState.Slam );
						}
						else
						{
							doHop();
						}
					}
				}
				else
				{
					doJumpSlam();
				}
			}
		break;

		case AIState.JumpSlam:
			if( isInAir )
			{
				if( jumpTween < 1 )
				{
					// The tween can step a little past 1; jumpCurve is evaluated with that value
					// as is.
					jumpTween += Time.deltaTime / 0.75f;
				}

				transform.position = Vector3.Lerp( jumpStartPos , jumpEndPos , jumpCurve.Evaluate( jumpTween ) );
			}
		break;

		case AIState.BackStep:
		case AIState.PrepDefend:
			if( isInAir )
			{
				if( jumpTween < 1 )
				{
					// backstepTime is computed when BackStep or PrepDefend is entered and is
					// clamped there to 0.1–2 seconds, so this division never uses zero.
					jumpTween += Time.deltaTime / backstepTime;
				}

				transform.position = Vector3.Lerp( jumpStartPos , jumpEndPos , jumpCurve.Evaluate( jumpTween ) );
			}
		break;

		case AIState.Stunned:
			hitWall_ReturnToGround();
		break;
		}
	}

	void emitSparks ( Vector3 p , int count , float angleOffset=0 )
	{
		if( sparkParticles )
		{
			p.y = transform.position.y;
			sparkParticles.transform.position = p;

			// Yaw in degrees from the boss to the hit point, so sparks spray outward from the
			// body, tilted 30 degrees up and skewed by the given offset.
			float a = Mathf.Atan2( p.x - transform.position.x , p.z - transform.position.z ) * Mathf.Rad2Deg;

			sparkParticles.transform.localRotation = Quaternion.Euler( -30 , a + angleOffset , 0 );

			sparkParticles.Emit( count );
		}
	}

	void updateSwipe ()
	{
		if( isSwiping )
		{
			if( swipeSide == true )
			{
				// Particle count scales with frame time and truncates: at 60 fps, 500/60 ≈ 8.3
				// gives 8 sparks per frame.
				emitSparks( rightHandPos , (int)(500f*Time.deltaTime) , 45 );
			}
			else
			{
				emitSparks( leftHandPos , (int)(500f*Time.deltaTime) , -45 );
			}

			ScreenShake.ShakeXY( 10 , 30 , 10 );

			if( RumbleShake.instance != null )
			{
				RumbleShake.instance.Rumble( 0.6f , 0.2f );
			}
		}
	}
	
	void damageTest ( Vector3 origin , float radius=4 )
	{
		// A 0.1-unit cast works as a sphere overlap test; each Player-tagged collider found with a
		// Damageable takes 1 standard damage, and this repeats on every call while it stays
		// inside.
		RaycastHit[] hits = Physics.SphereCastAll( origin , radius , Vector3.up , 0.1f ); 

		for( int i=0; i<hits.Length; i++ )
		{
			if( hits[i].collider.gameObject.CompareTag( "Player" ) )
			{
				Damageable d = hits[i].collider.gameObject.GetComponent<Damageable>();

				if( d )
				{
					d.ReceiveDamage( 1 , 1 , transform.position , origin , Damageable.DamageType.Standard , 1 );
				}
			}
		}
	}

	void OnDrawGizmos ()
	{
		if( isSwiping )
		{
			Gizmos.DrawWireSphere( leftHandPos , 4 );
			Gizmos.DrawWireSphere( rightHandPos , 4 );
		}

		Gizmos.DrawWireSphere( roomCentre.position , roomSizeCollisions );
	}

	void decideAttack ()
	{
		// Runs every frame while in DecideAttack. With attackBlockCounter at zero it either starts
		// the Phase Three floor smash, spends a roll via BackStep, or refills the counter to 3 so
		// the next call takes the block branch. The block branch resets rollCount to 3 and chooses
		// punches when closer than 12 units, one throw per jump slam from Phase Two on, or a jump
		// slam.
		float pDist = pDiff.magnitude;

		if( attackBlockCounter > 0 )
		{
			rollCount = 3;

			if( pDist < 12 )
			{
				startPunches();
				return;
			}
			else if( bossPhase != Phase.One && throwCount < 1 )
			{
				SetState( AIState.Throw );
				return;
			}
			else
			{
				SetState( AIState.JumpSlam );
				return;
			}
		}

		if( bossPhase == Phase.Three && smashFloorTimer <= 0 )
		{
			SetState( AIState.PrepDefend );
		}
		else if( rollCount > 0 )
		{
			SetState( AIState.BackStep );
		}
		else
		{
			// Only refilled here once rolls and the floor smash are unavailable; JumpSlam entry
			// decrements it, and Anim_DoublePunchEnd keeps returning to punches until it reaches
			// zero.
			attackBlockCounter = 3;
		}
	}

	void bigImpact ()
	{
		if( bossPhase == Phase.Three )
		{
			spawnIcicle( 2 );
		}
	}

	void rollerParticles ( bool value )
	{
		ParticleSystem.EmissionModule e = rollerDustParticles.emission;

		if( value )
		{
			e.rateOverDistance = new ParticleSystem.MinMaxCurve( 2 );
		}
		else
		{
			e.rateOverDistance = new ParticleSystem.MinMaxCurve( 0 );
		}
	}

	/// <summary>
	/// Ends a dash against a wall: the landing point is taken before the state change so Stunned
	/// can tween there, 10 units back along the dash and clamped to the room, while the boss goes
	/// airborne with colliders off.
	/// </summary>
	void wallSmash ()
	{
		ScreenShake.ShakeVector( dashVector , 30 , 12 );

		anim.SetTrigger( "endmegadash" );

		jumpTween = 0;
		jumpStartPos = transform.position;
		returnToGroundPos = getLandPos();

		SetState( AIState.Stunned );

		body.velocity = -dashVector*dashSpeed*1f;

		GameObject impact = Instantiate( impactPrefab , transform.position + dashVector*3 + Vector3.up*3 , Quaternion.identity );
		impact.transform.up = -dashVector;

		rollerParticles( false );
		setInAir( true );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.RumbleRanged( 1f , transform.position , 0.25f , 45 , RumbleShake.RumbleCurve.Fast );
		}

		SoundEngine.Event( "BettyRollHit" , gameObject );
	}

	Vector3 getLandPos ()
	{
		// Uses roomSizeCollisions, not roomSize, as the clamp radius.
		return lockPointToRoomBounds( transform.position - dashVector.normalized*10 );
	}

	void hitWall_ReturnToGround ()
	{
		if( isInAir )
		{
			if( jumpTween < 1 )
			{
				jumpTween += Time.deltaTime / 0.75f;
			}

			transform.position = Vector3.Lerp( jumpStartPos , returnToGroundPos , jumpCurve.Evaluate( jumpTween ) );
		}
	}

	void startPunches ()
	{
		attackCounter = 3;
		SetState( AIState.Slam );
	}

	int outOfRangeCount;

	void outOfRange ()
	{
		// Counts consecutive out-of-range checks: the first answers with a jump slam, the second
		// with a roar. It is reset whenever the player is found in range.
		outOfRangeCount ++;

		if( outOfRangeCount >= 2 )
		{
			outOfRangeCount = 0;
			SetState( AIState.PrepAttack );
		}
		else
		{
			doJumpSlam();
		}
	}

	void doJumpSlam ()
	{
		attackCounter = 0;
		didSwipe = false;
		SetState( AIState.JumpSlam );
	}

	void doHop ()
	{
		SetState( AIState.BackStep );
	}

	/// <summary>
	/// Entry work runs only when the base call reports a real change, so re-entering the current
	/// state leaves its timers, counters and tween endpoints untouched.
	/// </summary>
	public override bool SetState ( AIState newState )
	{
		bool changed = base.SetState( newState );

		bool facing = false;
		bool right = false;

		if( changed )
		{
			switch( newState )
			{
			case AIState.Slam:
				facing = IsInFront();
				right = IsOnRight();

				anim.SetBool( "infront" , facing );
				anim.SetBool( "right" , right );

				// Alternates hands each punch; punchSlamImpact reads this same flag to place the
				// impact.
				rightHand = !rightHand;

				anim.SetBool( "right_hand" , rightHand );
				anim.SetTrigger( "punch" );

				SoundEngine.Event( "BettyPrepPunch" , gameObject );

				// A punch thrown while the player was not in front counts as a swipe; the Attack
				// branch in Update uses this to decide between punching again and hopping.
				didSwipe = !facing;
				side = !side;
			break;

			case AIState.Attack:
				// startPunches sets 3, so entries leave 2, 1 and 0; only the third uses the longer
				// timeBetweenMeleeLastAttacks pause.
				attackCounter --;

				stateTimer = timeBetweenMeleeAttacks;

				if( attackCounter <= 0 )
				{
					stateTimer = timeBetweenMeleeLastAttacks;
				}
			break;

			case AIState.PrepAttack:
				anim.SetTrigger( "roar" );

				SoundEngine.Event( "BettyPrepBigPunch" , gameObject );
			break;

			case AIState.BackStep:
				anim.SetTrigger( "backstep" );

				jumpTween = 0;
				jumpStartPos = transform.position;
				jumpEndPos = transform.position + pDiffNormalized*15;
				// Pushes the target onto the circle of radius roomSize around the room centre in
				// the direction away from the player, then limitJumpDistance caps it at 12 units
				// and clamps it to the room.
				jumpEndPos = roomCentre.position + (jumpEndPos - roomCentre.position).normalized*roomSize;
				limitJumpDistance( 12 );

				// Flight time at 35 units per second: a 12-unit hop takes about 0.34 s, then
				// clamped to 0.1–2 s.
				backstepTime = (jumpEndPos - jumpStartPos).magnitude / 35;
				if( backstepTime < 0.1f ) backstepTime = 0.1f;
				if( backstepTime > 2 ) backstepTime = 2;
				Debug.Log( "MF backstep: " + jumpEndPos );
			break;

			case AIState.JumpSlam:
				throwCount = 0;
				attackBlockCounter --;

				jumpTween = 0;
				anim.SetTrigger( "doublepunch" );

				jumpStartPos = transform.position;
				// Targets the player's current position; limitJumpDistance caps the leap at 12
				// units and keeps it inside the room.
				jumpEndPos = PlayerGlobal.instance.transform.position;

				limitJumpDistance( 12 );
				Debug.Log( "MF jump slam: " + jumpEndPos );
			break;

			case AIState.PrepDefend:
				// Blocks the Phase Three floor-smash branch of decideAttack for the next 15
				// seconds.
				smashFloorTimer = 15;
				anim.SetTrigger( "backstep" );

				jumpTween = 0;
				jumpStartPos = transform.position;
				jumpEndPos = transform.position + pDiffNormalized*15;
				// Replaces the previous assignment: the floor smash always leaps to the room
				// centre, at a slower 25 units per second.
				jumpEndPos = roomCentre.position;

				backstepTime = (jumpEndPos - jumpStartPos).magnitude / 25;

				if( backstepTime < 0.1f ) backstepTime = 0.1f;
				if( backstepTime > 2 ) backstepTime = 2;
			break;

			case AIState.MegaDashPrep:
				rollCount --;
				anim.SetTrigger( "megadash" );
			break;

			case AIState.MegaDash:
				// Direction fixed once at dash start, so the roll does not track the player
				// afterwards; FixedUpdate applies it every step.
				dashVector = PlayerGlobal.instance.transform.position - transform.position;
				dashVector.Normalize();
			break;

			case AIState.Stunned:
				canTurn = true;
				turnSpeed = 5;
			break;

			case AIState.Defend:
				anim.SetTrigger( "megaslam" );
			break;

			case AIState.Throw:
				throwCount ++;
				anim.SetTrigger( "throw" );
			break;
			}
		}

		return changed;
	}

	Vector3 getJumpEndWithPhysics ()
	{
		float offset = 0.7f;

		Vector3 outp = (PlayerGlobal.instance.transform.position - transform.position)*offset + transform.position;

		return lockPointToRoomBounds( outp );
	}

	/// <summary>
	/// Clamps to a sphere of radius roomSizeCollisions: centre at origin, radius 20 and point
	/// (30,0,40) at distance 50 give (12,0,16).
	/// </summary>
	Vector3 lockPointToRoomBounds ( Vector3 p )
	{
		Vector3 v = p - roomCentre.position;

		if( v.magnitude > roomSizeCollisions )
		{
			return roomCentre.position + v.normalized*roomSizeCollisions;
		}

		return p;
	}

	/// <summary>
	/// Start (0,0,0) to end (0,0,20) with maxDist 12 gives (0,0,12); either way the result is
	/// clamped to the room.
	/// </summary>
	void limitJumpDistance ( float maxDist )
	{
		Vector3 d = jumpEndPos - jumpStartPos;

		if( d.magnitude > maxDist )
		{
			jumpEndPos = lockPointToRoomBounds( jumpStartPos + d.normalized*maxDist );
		}
		else
		{
			jumpEndPos = lockPointToRoomBounds( jumpEndPos );
		}
	}

	bool IsInFront ()
	{
		float dot = Vector3.Dot( pDiffNormalized , transform.forward );

		// pDiffNormalized points toward the boss, so a dot below -0.4 means the player is within
		// about 66 degrees of the boss's forward direction.
		return dot < -0.4f;
	}

	bool IsOnRight ()
	{
		float s = Vector3.Dot( pDiffNormalized , transform.right );

		// Negative means the player lies on the boss's right-hand side.
		return s < 0;
	}

	public void Anim_PunchDrop ()
	{
		canTurn = true;
		turnTimer = 0.5f;
		turnSpeed = 5;
	}

	public void Anim_PunchSlam ()
	{
		canTurn = false;

		ScreenShake.ShakeXY( 4 , 30 , 12 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 1f , 0.2f );
		}

		punchSlamImpact();
		SoundEngine.Event( "BettyPunch" , gameObject );

		// Moves the punch combo on: entering Attack spends one punch and starts the pause that
		// Update checks.
		SetState( AIState.Attack );
	}

	public void Anim_DoublePunchSlam ()
	{
		canTurn = false;
		ScreenShake.ShakeXY( 6 , 40 , 12 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 1f , 0.25f );
		}

		doublePunchSlamImpact();
		SoundEngine.Event( "BettyBigJumpLand" , gameObject );

		setInAir( false );

		bigImpact();
	}

	Collider[] colliders;
	bool isInAir;

	/// <summary>
	/// The "Corpses" layer, kinematic body and disabled colliders apply for the whole airborne
	/// phase; every landing handler must call this with false to restore the "Enemy" layer and
	/// collisions.
	/// </summary>
	void setInAir ( bool a )
	{
		isInAir = a;

		if( a )
		{
			gameObject.layer = LayerMask.NameToLayer( "Corpses" );
			body.isKinematic = true;

			for( int i=0; i<colliders.Length; i++ )
			{
				colliders[i].enabled = false;
			}
		}
		else
		{
			gameObject.layer = LayerMask.NameToLayer( "Enemy" );
			body.isKinematic = false;

			for( int i=0; i<colliders.Length; i++ )
			{
				colliders[i].enabled = true;
			}
		}
	}

	public void Anim_DoublePunchEnd ()
	{
		if( attackBlockCounter > 0 )
		{
			startPunches();
		}
		else
		{
			SetState( AIState.DecideAttack );
		}
	}

	public void Anim_PunchJump ()
	{
		canTurn = true;
		turnTimer = 0.5f;

		setInAir( true );
		turnSpeed = 3;

		SoundEngine.Event( "BettyBigJump" , gameObject );
	}

	public void Anim_StartSlash ()
	{
		canTurn = true;
		turnSpeed = 20;
		updateSwipe();
	}

	public void Anim_ImpactSlash ()
	{
		canTurn = false;

		ScreenShake.ShakeXY( 10 , 10 , 12 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.1f );
		}

		SoundEngine.Event( "BettySwing" , gameObject );
	}

	bool isSwiping;
	bool swipeSide;
	Vector3 returnToGroundPos;

	public void Anim_SwipeStart ( int v )
	{
		swipeSide = (v == 1);
		isSwiping = true;
	}

	public void Anim_EndSlashSparks ()
	{
		isSwiping = false;
	}

	public void Anim_EndSlash ()
	{
		SetState( AIState.Attack );
	}

	public void Anim_HopInAir ()
	{
		canTurn = true;
		setInAir( true );
		SoundEngine.Event( "BettySmallJump" , gameObject );
		turnSpeed = 10;
	}

	float backstepTime;

	/// <summary>
	/// Shared landing for backsteps and hops; the next state comes from the current state and
	/// rollCount, not from why the hop began, so any hop with rolls left leads into a dash.
	/// </summary>
	public void Anim_HopLand ()
	{
		ScreenShake.ShakeXY( 4 , 20 , 8 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.15f );
		}

		body.velocity = Vector3.zero;
		setInAir( false );
		canTurn = false;

		if( GetState() == AIState.PrepDefend )
		{
			SetState( AIState.Defend );
		}
		else
		{
			if( rollCount > 0 )
			{
				SetState( AIState.MegaDashPrep );
			}
			else
			{
				SetState( AIState.PrepAttack );
			}
		}

		bigImpact();

		SoundEngine.Event( "BettyLand" , gameObject );
	}

	public void Anim_JumpSpin ()
	{
		SoundEngine.Event( "BettyPrepRoll" , gameObject );
		canTurn = true;
		turnSpeed = 5;
		setInAir( true );
	}

	/// <summary>
	/// Calls decideAttack directly rather than entering DecideAttack, so the choice is made at
	/// once.
	/// </summary>
	public void Anim_EndAnger ()
	{
		decideAttack();
	}

	public void Anim_SpinStartLand ()
	{
		setInAir( false );
		body.velocity = Vector3.zero;

		ScreenShake.ShakeXY( 6 , 24 , 12 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.2f );
		}

		canTurn = false;

		groundSlam();
		SetState( AIState.MegaDash );

		rollerParticles( true );
	}

	public void Anim_MegaDashCollideEnd ()
	{
		SoundEngine.Event( "BettyRollLand" , gameObject );
		setInAir( false );
		canTurn = false;

		ScreenShake.ShakeXY( 4 , 40 , 12 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.2f );
		}

		body.velocity = Vector3.zero;

		groundSlam();

		// Another roll follows after a 0.5 s pause while rolls remain; otherwise control returns
		// to attack selection.
		if( rollCount > 0 )
		{
			wait( AIState.MegaDashPrep , 0.5f );
		}
		else
		{
			wait( AIState.DecideAttack , 0.5f );
		}

		bigImpact();
	}

	public void Anim_RoarEnd ()
	{
		SetState( AIState.DecideAttack );
	}

	public void Anim_RoarSlam ()
	{
		ScreenShake.ShakeXY( 6 , 30 , 10 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.6f , 0.1f );
		}
	}

	public void Anim_RoarShout ()
	{
		SoundEngine.Event( "BettyRoar" , gameObject );

		ScreenShake.Shake( 10 , 40 );

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.4f , RumbleShake.RumbleCurve.Slow );
		}

		if( shoutLines )
		{
			shoutLines.Emit( 0.5f );
		}
	}

	Vector3 leftHandPos;
	Vector3 rightHandPos;

	/// <summary>
	/// 1 slams the left hand, 2 the right, any other value both hands with the big-punch sound;
	/// impacts are placed at the room centre's floor height.
	/// </summary>
	public void Anim_FistSlam ( int value )
	{
		ScreenShake.ShakeXY( 6 , 40 , 10 );

		setInAir( false );

		Vector3 o = new Vector3();
		o.y = roomCentre.position.y;

		if( value == 1 )
		{
			o = leftHandPos;
			o.y = roomCentre.position.y;
			Instantiate( smallImpactPrefab , o , Quaternion.identity );

			SoundEngine.Event( "BettyDrummingSlam" , gameObject );
		}
		else if( value == 2 )
		{
			o = rightHandPos;
			o.y = roomCentre.position.y;
			Instantiate( smallImpactPrefab , o , Quaternion.identity );

			SoundEngine.Event( "BettyDrummingSlam" , gameObject );
		}
		else
		{
			SoundEngine.Event( "BettyBigPunch" , gameObject );

			o = leftHandPos;
			o.y = roomCentre.position.y;
			Instantiate( smallImpactPrefab , o , Quaternion.identity );

			o = rightHandPos;
			o.y = roomCentre.position.y;
			Instantiate( smallImpactPrefab , o , Quaternion.identity );
		}

		if( RumbleShake.instance != null )
		{
			RumbleShake.instance.Rumble( 0.8f , 0.2f );
		}

		bigImpact();
	}

	/// <summary>
	/// Runs after animation has posed the hands, so FixedUpdate hit tests and impact spawns use the
	/// latest animated positions.
	/// </summary>
	void LateUpdate()
	{
		leftHandPos = leftHandT.position;
		rightHandPos = rightHandT.position;
	}

	void checkRollCollisions (  )
	{
		damageTest( rollingHitbox.position , 4 );
	}

	Bullet snowballBullet;

	public void Anim_SpawnSnowball ()
	{
		// Only one snowball is held at a time; it rides the bone as a kinematic child until
		// thrown.
		if( snowballBullet == null )
		{
			SoundEngine.Event( "BettyPrepThrow" , gameObject );
			canTurn = true;
			turnSpeed = 5;

			GameObject o = Instantiate( snowballPrefab , snowballBone.position , Quaternion.identity );
			o.transform.SetParent( snowballBone );
			snowballBullet = o.GetComponent<Bullet>();
			snowballBullet.GetComponent<Rigidbody>().isKinematic = true;
		}
	}

	public void Anim_ThrowSnowball ()
	{
		canTurn = false;
		turnTimer = 0;

		if( snowballBullet )
		{
			SoundEngine.Event( "BettyThrow" , gameObject );

			// Detaches the snowball into the current room's contents, or to the scene root when no
			// room is current.
			snowballBullet.transform.SetParent( GameRoom.currentRoom == null?null:GameRoom.currentRoom.contents.transform );
			
			snowballBullet.Shoot( transform.forward , 1 );
			snowballBullet.GetComponent<Rigidbody>().isKinematic = false;
		}

		// Cleared on every call, so a later throw event without a new spawn does nothing but wait.
		snowballBullet = null;

		wait( AIState.DecideAttack , 0.5f );
	}

	AIState waitNextState;

	/// <summary>
	/// Timer and next state must be set before entering Wait, because FixedUpdate reads them as
	/// soon as the state is active.
	/// </summary>
	void wait ( AIState next , float t )
	{
		waitNextState = next;
		stateTimer = t;

		SetState( AIState.Wait );
	}

	void groundSlam ()
	{
		Instantiate( impactPrefab , transform.position + transform.forward*2 , Quaternion.identity );
	}

	void punchSlamImpact ()
	{
		Vector3 o;
		
		if( !rightHand )
		{
			o = leftHandPos;
		}
		else
		{
			o = rightHandPos;
		}

		o.y = roomCentre.position.y;
		Instantiate( smallImpactPrefab , o , Quaternion.identity );
	}

	void doublePunchSlamImpact ()
	{
		Vector3 o = (leftHandPos+rightHandPos)*0.5f;
		o.y = roomCentre.position.y;
		GameObject impact = Instantiate( impactPrefab , o , Quaternion.identity );
		impact.transform.localScale = Vector3.one*0.9f;
	}

	void spawnIcicle ( int count=1 )
	{
		if( iciclePrefab )
		{
			for( int i=0; i<count; i++ )
			{
				// Random direction from a unit square; a near-zero sample falls back to +X so
				// normalizing never divides by almost nothing.
				Vector3 pos = new Vector3( Random.Range( -1f , 1f ) , 0 , Random.Range( -1f , 1f ) );

				if( pos.magnitude < 0.01f )
				{
					pos = Vector3.right;
				}

				// Float overload, so the radius is continuous between 6 and roomSize.
				pos = pos.normalized*Random.Range( 6 , roomSize );

				Icicle icicle = Instantiate( iciclePrefab , roomCentre.position + new Vector3( pos.x , 200 , pos.z ) , Quaternion.Euler( 0 , Random.Range( 0f , 360f ) , 0 ) ).GetComponent<Icicle>();

				if( icicle )
				{
					// Each icicle starts 200 units above its spot and falls to the room centre's
					// height.
					icicle.Fall( roomCentre.position + new Vector3( pos.x , 200 , pos.z ) , roomCentre.position + new Vector3( pos.x , 0 , pos.z ) );
				}
			}
		}
	}

	public Color flashColor;
	public SoulEmerge endingSoul;
	float flashFadeTime = 1;
}
