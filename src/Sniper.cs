/*
 * Runs a laser enemy through three states, seeking, charging and shoot, which Start registers as
 * late-update handlers. Seeking points the beam at the first wall and switches to charging once a
 * clear line to Lemmy lies within range. Charging tracks Lemmy, or the point where Lemmy went into
 * cover, for timeToShoot seconds while two targeter lines close in. Shoot then sends a pulse down
 * the beam that damages Lemmy or spawns wall particles where it lands. The fields lerpTo,
 * shootTimer, lastLemmyPosition and hasDuckedIntoCover carry state from one state to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Sniper : FSMMecanim
{
	/// <summary>
	/// Shared by every sniper. ChargingOneSecond adds entries, and ChargingExit or OnDisable
	/// removes them.
	/// </summary>
	public static List<Sniper> ChargingSnipers = new List<Sniper>();

	public Transform gun;
	public float aimSpeed = 15f;
	public float timeToShoot = 2f;
	public float maxShootDistance = 150f;
	public float LerpToSeekingTime = 0.3f;
	public float TargetersStartDistance = 2f;
	public Transform ShootFromTransform { get { return MainLaser.transform; } }

	float shootTimer = 0;

	Transform lemmyTransform;
	Vector3 lastLemmyPosition;
	Vector3 lastLemmyCoverNormal;
	bool hasDuckedIntoCover = false;
	public ParticleSystem HitWallParticles;

	public FabricAudioEventTrigger OnChargingBegin;
	public FabricAudioEventTrigger OnLostTarget;
	public FabricAudioEventTrigger OnShootLaser;
	public FabricAudioEventTrigger LaserDistanceRTP;

	public LineRenderer MainLaser;
	public LineRenderer LeftTargeter;
	public LineRenderer RightTargeter;
	public LineRenderer Pulse;

	public Vector2 MainLaserEndLengths;

	public AnimationCurve TargeterMoveCurve;

	public float ShotSpeed;
	public float ShotLength;

	FSMMecanimState seeking, charging, shoot;
	int shootTimeHash;
	public AchievementReference CenterOfAttentionAchievement;

	protected override void Start( )
	{
		seeking = AddStateToList( "seeking", null, SeakingEnter );
		seeking.onLateUpdateState = SeakingUpdate;

		charging = AddStateToList( "charging", null, ChargingEnter, ChargingExit );
		charging.onLateUpdateState = ChargingUpdate;

		shoot = AddStateToList( "shoot", null, ShootEnter, ShootExit );
		shoot.onLateUpdateState = ShootUpdate;

		charging.AddTimedEvent( ChargingOneSecond, 0.7f );

		lemmyTransform = Lemmy.Instance.transform;
		shootTimeHash = Animator.StringToHash( "shootTime" );

		ChangeState( seeking );
	}

	private void OnEnemyDeath()
	{
		OnLostTarget.PostEvent( gameObject );
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		OnLostTarget.PostEvent( gameObject );
	}

	float lerpTo = 0;
	int seekingHash;

	void SeakingEnter( )
	{
		OnLostTarget.PostEvent( gameObject );
	}

	void SeakingUpdate( float deltaTime )
	{
		// Both points are flattened to y=0, so the cross product with the unit ray direction gives
		// Lemmy's sideways distance from the beam line, which is posted as an audio parameter.
		var ray = new Ray( new Vector3( ShootFromTransform.position.x, 0f, ShootFromTransform.position.z ), ShootFromTransform.forward );
		var lemmyTransformPositionInPlane = new Vector3( lemmyTransform.position.x, 0f, lemmyTransform.position.z );

		var distance = Vector3.Cross( ray.direction, lemmyTransformPositionInPlane - ray.origin ).magnitude;
		LaserDistanceRTP.PostRTP( distance, transform.gameObject );

		// After the target is lost, lerpTo counts down, so the blend toward Lemmy falls from 1 to
		// 0. With LerpToSeekingTime 0.3, a lerpTo of 0.15 gives 0.5.
		if( lerpTo > 0 )
		{
			AimLerp( lerpTo / LerpToSeekingTime );
			lerpTo -= Time.deltaTime;
		}
		RaycastHit hit;
		if( CanSeeLemmy( out hit ) )
		{
			ChangeState( charging );
		}
		else
		{
			// Without sight of Lemmy, the beam ends at the first wall, or at 2500 if nothing is
			// hit.
			if( !Physics.Raycast( ShootFromTransform.position, ShootFromTransform.forward, out hit, 2500, TweakableData.allWalls ) )
			{
				hit.distance = 2500f;
			}
		}

		MainLaser.gameObject.SetActive( true );
		UpdateLaser( hit.distance );
		// Keeping this at zero makes every charge start from an empty timer.
		shootTimer = 0;
	}

	void ChargingEnter()
	{
		OnChargingBegin.PostEvent( gameObject );
		hasDuckedIntoCover = false;

		LeftTargeter.gameObject.SetActive( true );
		RightTargeter.gameObject.SetActive( true );

		lerpTo = 0;
	}

	void ChargingOneSecond()
	{
		// With five or more snipers in the list at once, the achievement is awarded.
		ChargingSnipers.Add( this );
		if(ChargingSnipers.Count >= 5)
		{
			CenterOfAttentionAchievement.AwardAchievement();
		}
	}

	void ChargingUpdate( float deltaTime )
	{
		// lerpTo counts up here, so the gun eases onto Lemmy over LerpToSeekingTime seconds.
		if( lerpTo < LerpToSeekingTime )
		{
			AimLerp( lerpTo / LerpToSeekingTime );
			lerpTo += Time.deltaTime;
		}
		// Setting lerpTo to LerpToSeekingTime makes seeking begin with its blend back at full
		// strength.
		if( !IsLemmyInRange() )
		{
			ChangeState( seeking );
			OnLostTarget.PostEvent( gameObject );
			lerpTo = LerpToSeekingTime;
		}

		RaycastHit hit;
		float distanceToLemmy;

		if( !CanSeeLemmy( out hit ) )
		{
			// Only the first blocked frame records the linecast hit as the cover point, and aim
			// stays on that point until Lemmy is seen again.
			if( !hasDuckedIntoCover )
			{
				hasDuckedIntoCover = true;
				lastLemmyPosition = hit.point;
				lastLemmyCoverNormal = hit.normal;
			}
			AimImmediateAtLastLemmyPosition();
			distanceToLemmy = Vector3.Distance( lastLemmyPosition, ShootFromTransform.position );
			UpdateLaser( distanceToLemmy );
		}
		else
		{
			// When Lemmy steps out of cover, the charge restarts: the timer and blend reset and
			// the audio events play again.
			if( hasDuckedIntoCover )
			{
				lerpTo = 0;
				OnLostTarget.PostEvent( gameObject );
				OnChargingBegin.PostEvent( gameObject );
				shootTimer = 0;
			}
			hasDuckedIntoCover = false;
			distanceToLemmy = ( lemmyTransform.position - ShootFromTransform.position ).magnitude;
			if( lerpTo < LerpToSeekingTime )
			{
				AimLerp( lerpTo );
			}
			else
			{
				AimImmediate();
			}
			UpdateLaser( distanceToLemmy );

			lastLemmyPosition = lemmyTransform.position;
		}

		// This is the charge fraction. For example, with timeToShoot 2, one second gives 0.5,
		// which drives both the animator and the targeter curve.
		animator.SetFloat( shootTimeHash, shootTimer / timeToShoot );
		UpdateTargeters( distanceToLemmy, TargeterMoveCurve.Evaluate( shootTimer / timeToShoot ) );
		shootTimer += Time.deltaTime;
		if( shootTimer >= timeToShoot )
		{
			ChangeState( shoot );
		}
	}
	void ChargingExit()
	{
		// The sniper is in the list only if the 0.7 timed event fired before it left charging.
		if(ChargingSnipers.Contains(this))
		{
			ChargingSnipers.Remove( this );
		}
		LeftTargeter.gameObject.SetActive( false );
		RightTargeter.gameObject.SetActive( false );
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		if( ChargingSnipers.Contains( this ) )
		{
			ChargingSnipers.Remove( this );
		}
	}

	float shotDistance = 0f;
	void ShootEnter()
	{
		shotDistance = 0;
		// ShootUpdate compares this hash to see when the animator is back in its seeking state.
		seekingHash = Animator.StringToHash( "Base Layer." + seeking.name );
		Pulse.gameObject.SetActive( true );
		shootTimer = 0;

		OnShootLaser.PostEvent( gameObject );
	}

	void ShootUpdate( float deltaTime )
	{
		AnimatorStateInfo stateInfo = animator.GetCurrentAnimatorStateInfo( 0 );
		// Shoot ends when the animation returns to seeking, not when the pulse lands.
		if( stateInfo.nameHash == seekingHash )
		{
			ChangeState( seeking );
			lerpTo = 0;
		}

		// While the pulse is in flight and Lemmy is not in cover, the target follows Lemmy. After
		// cover, it stays fixed on the cover point.
		if( !hasDuckedIntoCover && Pulse.gameObject.activeSelf )
		{
			lastLemmyPosition = lemmyTransform.position;
		}

		var distanceToLemmy = Vector3.Distance( lastLemmyPosition, ShootFromTransform.position );
		if( MainLaser.gameObject.activeSelf )
		{
			AimImmediateAtLastLemmyPosition();
			UpdateLaser( distanceToLemmy );
		}

		if(Pulse.gameObject.activeSelf)
		{
			// The pulse spans shotDistance to shotDistance+ShotLength along local z. For example,
			// with ShotSpeed 100 and ShotLength 5, after 0.5 s it spans 50 to 55. It lands once
			// its front passes the target distance.
			shotDistance += Time.deltaTime * ShotSpeed;
			Pulse.SetPosition( 0, new Vector3( 0, 0, shotDistance ) );
			Pulse.SetPosition( 1, new Vector3( 0, 0, shotDistance + ShotLength ) );

			if( ( shotDistance + ShotLength ) > distanceToLemmy )
			{
				Pulse.gameObject.SetActive( false );
				MainLaser.gameObject.SetActive( false );

				if( !hasDuckedIntoCover )
				{
					DamageLemmy();
				}
				else if( HitWallParticles != null )
				{
					PoolManager.generalPool.Spawn( HitWallParticles, lastLemmyPosition, Quaternion.LookRotation( lastLemmyCoverNormal ) );
				}
			}
		}
	}

	void ShootExit()
	{
		Pulse.gameObject.SetActive( false );
	}

	void UpdateLaser(float laserBeamLength)
	{
		var startLength = MainLaserEndLengths.x;
		// For MainLaserEndLengths (1,2) and length 10, points 1 to 3 sit at 1, 7 and 10. For
		// length 2, they sit at 1, 1.1 and 2, because the clamp keeps the middle point after the
		// first.
		var endLength = laserBeamLength - ( MainLaserEndLengths.x + MainLaserEndLengths.y );
		var startEndLength = MainLaserEndLengths.x + 0.1f;

		MainLaser.SetPosition( 1, new Vector3( 0,0,startLength ) );
		MainLaser.SetPosition( 2, new Vector3( 0,0,Mathf.Max( startEndLength, endLength ) ) );
		MainLaser.SetPosition( 3, new Vector3( 0,0,laserBeamLength ) );
	}

	void UpdateTargeters(float laserBeamLength, float percentToTarget)
	{
		// The targeters start TargetersStartDistance to each side and meet at the centre as
		// percentToTarget reaches 1. For example, a distance of 2 and a percent of 0.25 gives
		// ±1.5.
		var notTargetMix = 1 - percentToTarget;

		LeftTargeter.SetPosition(1, new Vector3(notTargetMix * -TargetersStartDistance, 0, laserBeamLength));
		RightTargeter.SetPosition(1, new Vector3(notTargetMix * TargetersStartDistance, 0, laserBeamLength));
	}

	bool CanSeeLemmy(out RaycastHit hit)
	{
		// Any wall between the muzzle and Lemmy blocks sight, and the range check applies after
		// that.
		var linecastHitDetection = Physics.Linecast( ShootFromTransform.position, lemmyTransform.position, out hit, TweakableData.allWalls );
		if ( linecastHitDetection )
		{
			return false;
		}
		if( !IsLemmyInRange() )
		{
			return false;
		}
		return true;
	}

	bool IsLemmyInRange()
	{
		// Comparing squared values avoids a square root. Distance is measured from the sniper
		// root, not from the muzzle.
		float sqrDistToLemmy = ( lemmyTransform.position - transform.position ).sqrMagnitude;
		if( sqrDistToLemmy > maxShootDistance.Squared() )
			return false;
		return true;
	}
	void AimImmediate()
	{
		gun.LookAt( lemmyTransform );
	}
	void AimImmediateAtLastLemmyPosition()
	{
		gun.LookAt( lastLemmyPosition );
	}
	void AimLerp( float percent )
	{
		// LookAt is used only to get the target rotation, and the gun is then blended from its old
		// rotation: 0 leaves the aim unchanged and 1 snaps it onto Lemmy.
		var from = gun.transform.rotation;

		gun.LookAt( lemmyTransform );

		var to = gun.transform.rotation;

		gun.transform.rotation = Quaternion.Lerp( from, to, percent );
	}

	void DamageLemmy()
	{
		// The push direction points from the sniper to Lemmy.
		var damageData = new DamageData(gameObject, (lemmyTransform.position - transform.position).normalized, 1f);
		damageData.push = 100;

		BaseDamager.DamageFromTo( gameObject, lemmyTransform.gameObject, damageData );
	}
}
