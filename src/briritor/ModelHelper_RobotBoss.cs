/*
 * Drives the robot boss model's animations, sounds and attack colliders. InitVars collects the
 * Animation components from prefab spawners for the eye, eyelids, drill, base, arms and doors,
 * sets layer priorities and puts every part into its resting pose. The boss logic then calls the
 * eyelid, door and arm methods, each of which records a state before crossfading a clip. Punch,
 * swing and idle-special run as coroutines that poll those per-arm states each frame, so any later
 * call that changes an arm's state cancels the pending step. Update spins the drill every frame.
 */
using System.Collections;
using UnityEngine;

public class ModelHelper_RobotBoss : ModelHelper
{
	/// <summary>
	/// Optional link to the boss logic; when null, punches and swings still animate but no attack
	/// collider is toggled.
	/// </summary>
	public Enemy_RobotBoss robotBoss { get; set; }
	
	public PrefabSpawner eyeSpawner;	
	public PrefabSpawner eyelidsSpawner;	
	public PrefabSpawner drillSpawner;	
	public PrefabSpawner baseSpawner;
	public PrefabSpawner thrustersSpawner;
	public PrefabSpawner[] armSpawners;
	public PrefabSpawner[] doorSpawners;
	
	public GameObject soundOnDoorClose;
	public GameObject soundOnDoorOpen;
	public GameObject soundOnDoorSpawn;
	public GameObject soundOnDoorWarning;
	public GameObject soundOnArmIn;
	public GameObject soundOnArmOut;
	public GameObject soundOnEyeClose;
	public GameObject soundOnEyeDamage;
	public GameObject soundOnEyeFire;
	public GameObject soundOnEyeOpen;
	public GameObject soundOnEyeOrbPickup;
	public GameObject soundOnEyeRotate;
	public GameObject soundOnEyeSweep;
	public GameObject soundOnEyeWarning;
	public GameObject soundOnDeathFalling;
	public GameObject soundOnDeathGroan;
	public GameObject soundOnDeathHeave;
	
	public AnimationClip	anim_robot_boss_arm_death;
	public AnimationClip	anim_robot_boss_arm_punch;
	public AnimationClip	anim_robot_boss_arm_swing;
	
	/// <summary>
	/// Lower eyelid bone found in InitVars; the eye spawner is moved onto it so the eye sits inside
	/// the lids.
	/// </summary>
	protected Transform		_eyelidsTransformer;
	protected Animation		_eyeAnim;
	protected Animation		_eyelidsAnim;
	protected Animation		_drillAnim;
	protected Animation		_baseAnim;
	/// <summary>
	/// Fixed at three slots, indexed by arm or door number; the per-index state arrays below use
	/// the same numbering.
	/// </summary>
	protected Animation[]	_armAnims = new Animation[3];
	protected Animation[]	_doorAnims = new Animation[3];
	protected Transform[]	_armHandBones = new Transform[3];
	/// <summary>
	/// Midpoint between two door bones, held in the door spawner's local space so it follows the
	/// door if the door moves.
	/// </summary>
	protected Vector3[]		_doorRelativeCenters = new Vector3[3];
	
	protected string _armIdleNormalAnimName = "robot_boss_arm_idle";
	protected string _armIdleDownAnimName = "robot_boss_arm_idle_down";
	protected string _armIdleOutAnimName = "robot_boss_arm_idle_out";
	
	/// <summary>
	/// Delay in seconds between starting a punch and enabling its collider, so the arm only hurts
	/// once the blow lands in the animation.
	/// </summary>
	public float waitToEnablePunchCollider = 2.3f;
	public float waitToEnableSwingCollider = 3.15f;
	public float waitToDisableIdleSpecial = 1.0f;
	
	/// <summary>
	/// Picks which of the three idle clips IdleArm plays; changing it only takes effect on the next
	/// IdleArm call.
	/// </summary>
	protected RobotBossArmIdleState _armIdleState = RobotBossArmIdleState.Down;
	
	protected RobotBossEyelidsAnimState _eyelidsAnimState = RobotBossEyelidsAnimState.Close;
	protected RobotBossArmAnimState[] _armAnimStates = new RobotBossArmAnimState[3];
	protected RobotBossDoorAnimState[] _doorAnimStates = new RobotBossDoorAnimState[3];
	
	public RobotBossArmIdleState armIdleState
	{
		get { return _armIdleState; }
		set { _armIdleState = value; }
	}
	
	public Animation eyeAnim
	{
		get { return _eyeAnim; }
	}
	
	public Animation eyelidsAnim
	{
		get { return _eyelidsAnim; }
	}
	
	public Animation drillAnim
	{
		get { return _drillAnim; }
	}
	
	public Animation baseAnim
	{
		get { return _baseAnim; }
	}
	
	public Animation[] armAnims
	{
		get { return _armAnims; }
	}
	
	public Animation[] doorAnims
	{
		get { return _doorAnims; }
	}
	
	public Transform[] armHandBones
	{
		get { return _armHandBones; }
	}
	
	public Vector3[] doorRelativeCenters
	{
		get { return _doorRelativeCenters; }
	}
	
	public RobotBossEyelidsAnimState eyelidsAnimState
	{
		get { return _eyelidsAnimState; }
	}
	
	public RobotBossArmAnimState[] armAnimStates
	{
		get { return _armAnimStates; }
	}
	
	public RobotBossDoorAnimState[] doorAnimStates
	{
		get { return _doorAnimStates; }
	}
	
	/// <summary>
	/// Zeroes the local position and rotation of each spawner's parent, skipping null spawners or
	/// parents, then puts the eye back onto the lower eyelid bone facing the other way.
	/// </summary>
	public void ResetSpawnerParents()
	{
		if (null != eyelidsSpawner && null != eyelidsSpawner.transform.parent)
		{
			eyelidsSpawner.transform.parent.localPosition = Vector3.zero;
			eyelidsSpawner.transform.parent.localRotation = Quaternion.identity;
		}
		
		if (null != eyeSpawner && null != eyeSpawner.transform.parent)
		{
			eyeSpawner.transform.parent.localPosition = Vector3.zero;
			eyeSpawner.transform.parent.localRotation = Quaternion.identity;
			
			if (null != _eyelidsTransformer)
			{
				eyeSpawner.transform.position = _eyelidsTransformer.position;
				// Turns the eye model 180 degrees about the up axis relative to its spawner.
				eyeSpawner.transformer.rotation = eyeSpawner.transform.rotation * Quaternion.AngleAxis(180f, Vector3.up);
			}
		}
		
		if (null != drillSpawner && null != drillSpawner.transform.parent)
		{
			drillSpawner.transform.parent.localPosition = Vector3.zero;
			drillSpawner.transform.parent.localRotation = Quaternion.identity;
		}
		
		if (null != baseSpawner && null != baseSpawner.transform.parent)
		{
			baseSpawner.transform.parent.localPosition = Vector3.zero;
			baseSpawner.transform.parent.localRotation = Quaternion.identity;
		}
		
		if (null != thrustersSpawner && null != thrustersSpawner.transform.parent)
		{
			thrustersSpawner.transform.parent.localPosition = Vector3.zero;
			thrustersSpawner.transform.parent.localRotation = Quaternion.identity;
		}
		
		for (int i = 0, iLen = armSpawners.Length; i < iLen; ++i)
		{
			if (null != armSpawners[i] && null != armSpawners[i].transform.parent)
			{
				armSpawners[i].transform.parent.localPosition = Vector3.zero;
				armSpawners[i].transform.parent.localRotation = Quaternion.identity;
			}
		}
		
		for (int i = 0, iLen = doorSpawners.Length; i < iLen; ++i)
		{
			if (null != doorSpawners[i] && null != doorSpawners[i].transform.parent)
			{
				doorSpawners[i].transform.parent.localPosition = Vector3.zero;
				doorSpawners[i].transform.parent.localRotation = Quaternion.identity;
			}
		}
	}
	
	/// <summary>
	/// Empty override, so no base Awake setup runs; all setup happens in InitVars.
	/// </summary>
	public override void Awake ()
	{

	}
	
	/// <summary>
	/// Order matters here: each Animation must be fetched before its reset call (CloseEyelids,
	/// IdleArms, CloseDoors) can crossfade it, and the base InitVars runs last.
	/// </summary>
	public override void InitVars ()
	{
		_eyelidsAnimState = RobotBossEyelidsAnimState.Close;
		for (int i = 0, iLen = _armAnimStates.Length; i < iLen; ++i)
			_armAnimStates[i] = RobotBossArmAnimState.Idle;
		for (int i = 0, iLen = _doorAnimStates.Length; i < iLen; ++i)
			_doorAnimStates[i] = RobotBossDoorAnimState.Close;
		
		if (null != eyeSpawner && null != eyeSpawner.transformer)
			_eyeAnim = eyeSpawner.transformer.animation;
		
		if (null != eyelidsSpawner && null != eyelidsSpawner.transformer)
		{
			_eyelidsAnim = eyelidsSpawner.transformer.animation;
			
			// Idle stays on layer 0 and every other eyelid clip goes to layer 1, so open, close
			// and the rest override the idle loop while they play.
			foreach (AnimationState state in _eyelidsAnim)
			{
				if (string.Compare(state.name, "robot_boss_eyelids_idle", true) != 0)
					state.layer = 1;
				else
					state.layer = 0;
			}
			
			// StopAll clears any clip left over from an earlier run before the idle loop starts.
			_eyelidsAnim.Play("robot_boss_eyelids_idle", PlayMode.StopAll);
			
			_eyelidsTransformer = eyelidsSpawner.transformer.FindChild("rig_ROOT/rig_eyelids_lower");
			if (null != _eyelidsTransformer)
				eyeSpawner.transform.position = _eyelidsTransformer.position;
		}
		
		CloseEyelids();
		
		if (null != drillSpawner && null != drillSpawner.transformer)
			_drillAnim = drillSpawner.transformer.animation;
		
		if (null != baseSpawner && null != baseSpawner.transformer)
			_baseAnim = baseSpawner.transformer.animation;
		
		for (int i = 0, iLen = armSpawners.Length; i < iLen; ++i)
		{
			if (null != armSpawners[i] && null != armSpawners[i].transformer)
			{
				_armAnims[i] = armSpawners[i].transformer.animation;
				_armAnims[i].Stop("robot_boss_arm_death");
				
				if (null != _armAnims[i])
				{
					// Higher layers win in Unity's Animation: death (3) overrides punch and swing
					// (2), which override idle special (1), which overrides the idle clips (0).
					foreach (AnimationState state in _armAnims[i])
					{
						if (string.Compare(state.name, "robot_boss_arm_death", true) == 0)
							state.layer = 3;
						else if (string.Compare(state.name, "robot_boss_arm_punch", true) == 0 ||
								 string.Compare(state.name, "robot_boss_arm_swing", true) == 0)
							state.layer = 2;
						else if (string.Compare(state.name, "robot_boss_arm_idle_special", true) == 0)
							state.layer = 1;
						else
							state.layer = 0;
					}
				}
				
				_armHandBones[i] = armSpawners[i].transformer.FindChild("rig_ROOT/rig_arm01/rig_arm02/rig_arm03/rig_handR");
			}
		}
		
		IdleArms();
		
		for (int i = 0, iLen = doorSpawners.Length; i < iLen; ++i)
		{
			if (null != doorSpawners[i] && null != doorSpawners[i].transformer)
			{
				_doorAnims[i] = doorSpawners[i].transformer.animation;
				
				// Example: bones at (0,0,0) and (2,0,0) give a world midpoint of (1,0,0), which is
				// then turned into the spawner's local space.
				Transform tran1 = doorSpawners[i].transformer.FindChild("rig_ROOT/rig_doorF01");
				Transform tran2 = doorSpawners[i].transformer.FindChild("rig_ROOT/rig_doorF04");
				if (null != tran1 && null != tran2)
					_doorRelativeCenters[i] = doorSpawners[i].transform.InverseTransformPoint(tran1.position + (0.5f * (tran2.position - tran1.position)));
				else
					_doorRelativeCenters[i] = Vector3.zero;
			}
		}
		
		CloseDoors();
		
		base.InitVars ();
	}
	
	/// <summary>
	/// Lets a caller reset any mix of parts; stopping coroutines also cancels pending collider
	/// enables and idle-special timeouts.
	/// </summary>
	public void ResetAnims(bool shouldResetArms, bool shouldResetEyelids, bool shouldResetDoors, bool shouldStopAllCoroutines)
	{
		if (shouldResetArms)
			IdleArms();
		
		if (shouldResetEyelids)
			CloseEyelids();
		
		if (shouldResetDoors)
			CloseDoors();
		
		if (shouldStopAllCoroutines)
			StopAllCoroutines();
	}
	
	/// <summary>
	/// An index at or past the end wraps, e.g. 4 with three doors gives door 1; the stored local
	/// center is turned back into world space.
	/// </summary>
	public Vector3 GetDoorWorldCenter(int i)
	{
		if (i < 0 || i >= doorSpawners.Length)
			i = i % doorSpawners.Length;
		
		return doorSpawners[i].transform.TransformPoint(doorRelativeCenters[i]);
	}
	
	/// <summary>
	/// The state is written before the crossfade so anything reading doorAnimStates sees the new
	/// pose at once.
	/// </summary>
	public void CloseDoor(int i)
	{
		if (i < 0 || i >= doorAnims.Length)
			i = i % doorAnims.Length;
		
		if (null != doorAnims[i])
		{
			_doorAnimStates[i] = RobotBossDoorAnimState.Close;
			_doorAnims[i].CrossFade("robot_boss_door_close");
		}
	}
	
	public void CloseDoors()
	{
		for (int i = 0, iLen = doorAnims.Length; i < iLen; ++i)
			CloseDoor(i);
	}
	
	public void OpenDoor(int i)
	{
		if (i < 0 || i >= doorAnims.Length)
			i = i % doorAnims.Length;
		
		if (null != doorAnims[i])
		{
			_doorAnimStates[i] = RobotBossDoorAnimState.Open;
			_doorAnims[i].CrossFade("robot_boss_door_open");
		}
	}
	
	public void OpenDoors()
	{
		for (int i = 0, iLen = doorAnims.Length; i < iLen; ++i)
			OpenDoor(i);
	}
	
	public void OpenEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.Open;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_open");
		}
	}
	
	public void CloseEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.Close;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_close");
		}
	}
	
	public void SlitEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.Slit;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_slit");
		}
	}
	
	public void IdleEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.Idle;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_idle");
		}
	}
	
	public void CreepyEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.Creepy;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_creepy");
		}
	}
	
	public void LaserStartEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.LaserStart;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_laser_start");
		}
	}
	
	public void LaserEndEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.LaserEnd;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_laser_end");
		}
	}
	
	public void DoorsStartEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.DoorsStart;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_doors_start");
		}
	}
	
	public void DoorsEndEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.DoorsEnd;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_doors_end");
		}
	}
	
	public void ArmStartEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.ArmStart;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_arm_start");
		}
	}
	
	public void ArmEndEyelids()
	{
		if (null != _eyelidsAnim)
		{
			_eyelidsAnimState = RobotBossEyelidsAnimState.ArmEnd;
			_eyelidsAnim.CrossFade("robot_boss_eyelids_arm_end");
		}
	}
	
	/// <summary>
	/// Resets the arm to Idle, which also makes any running punch, swing or idle-special coroutine
	/// for this arm stop at its next state check.
	/// </summary>
	public void IdleArm(int i)
	{
		if (i < 0 || i >= armAnims.Length)
			i = i % armAnims.Length;
		
		if (null != _armAnims[i])
		{
			_armAnimStates[i] = RobotBossArmAnimState.Idle;
			
			switch (_armIdleState)
			{
			case RobotBossArmIdleState.Down:
				_armAnims[i].CrossFade(_armIdleDownAnimName);
				break;
			case RobotBossArmIdleState.Out:
				_armAnims[i].CrossFade(_armIdleOutAnimName);
				break;
			default:
				_armAnims[i].CrossFade(_armIdleNormalAnimName);
				break;
			}
		}
	}
	
	public void IdleArms()
	{
		for (int i = 0, iLen = armAnims.Length; i < iLen; ++i)
			IdleArm(i);
	}
	
	public void PunchArm(int i)
	{
		StartCoroutine(PunchArmCoroutine(i));
	}
	
	/// <summary>
	/// Only starts from Idle or IdleSpecial, so a second punch during a punch, swing or death does
	/// nothing. After waitToEnablePunchCollider seconds (2.3 by default) the collider is enabled if
	/// the arm is still punching. The callback passed to the crossfade disables it again.
	/// </summary>
	private IEnumerator PunchArmCoroutine(int i)
	{
		if (i < 0 || i >= armAnims.Length)
			i = i % armAnims.Length;
		
		if (null != _armAnims[i])
		{
			if (_armAnimStates[i] == RobotBossArmAnimState.Idle || _armAnimStates[i] == RobotBossArmAnimState.IdleSpecial)
			{
				_armAnimStates[i] = RobotBossArmAnimState.Punch;
				// Captured once here; the callback and the later enable look up the same slot
				// through robotBoss again.
				RailriderObject armAttackObject = (null != robotBoss ? robotBoss.armAttackObjects[i] : null);
				StartCoroutine(_armAnims[i].CrossFade("robot_boss_arm_punch", i, (idx) =>
				{
					if (null != armAttackObject)
						robotBoss.armAttackObjects[idx].collider.enabled = false;
					// Only returns to idle if nothing else took over the arm, so a death started
					// mid-punch is not overwritten by the idle pose.
					if (_armAnimStates[idx] == RobotBossArmAnimState.Punch)
					{
						IdleArm(idx);
						Railrider rr = Railrider.Instance;
						if (null != rr)
							rr.charComp.CheckDodgedArmSwing();
					}
				}));
				
				float timeToEnableCollider = Time.time + waitToEnablePunchCollider;
				// Polls every frame instead of waiting once, so a state change during the wait
				// ends the coroutine without enabling the collider.
				while (Time.time < timeToEnableCollider)
				{
					if (_armAnimStates[i] == RobotBossArmAnimState.Punch)
						yield return null;
					else
						yield break;
				}
				
				if (_armAnimStates[i] == RobotBossArmAnimState.Punch)
				{
					if (null != armAttackObject)
						robotBoss.armAttackObjects[i].collider.enabled = true;
					else
						Debug.Log(name + "::ModelHelper_RobotBoss::PunchArmCoroutine] null armAttackObject");
				}
				else
				{
					Debug.Log(name + "::ModelHelper_RobotBoss::PunchArmCoroutine] _armAnimStates != Punch: " + _armAnimStates[i].ToString());
				}
			}
		}
	}
	
	public void PunchArms()
	{
		for (int i = 0, iLen = armAnims.Length; i < iLen; ++i)
			PunchArm(i);
	}
	
	public void SwingArm(int i)
	{
		StartCoroutine(SwingArmCoroutine(i));
	}
	
	/// <summary>
	/// Same flow as the punch coroutine, with the swing clip and waitToEnableSwingCollider (3.15
	/// seconds by default) before the collider turns on.
	/// </summary>
	private IEnumerator SwingArmCoroutine(int i)
	{
		if (i < 0 || i >= armAnims.Length)
			i = i % armAnims.Length;
		
		if (null != _armAnims[i])
		{
			if (_armAnimStates[i] == RobotBossArmAnimState.Idle || _armAnimStates[i] == RobotBossArmAnimState.IdleSpecial)
			{
				_armAnimStates[i] = RobotBossArmAnimState.Swing;
				RailriderObject armAttackObject = (null != robotBoss ? robotBoss.armAttackObjects[i] : null);
				StartCoroutine(_armAnims[i].CrossFade("robot_boss_arm_swing", i, (idx) =>
				{
					if (null != armAttackObject)
						robotBoss.armAttackObjects[idx].collider.enabled = false;
					if (_armAnimStates[idx] == RobotBossArmAnimState.Swing)
					{
						IdleArm(idx);
						Railrider rr = Railrider.Instance;
						if (null != rr)
							rr.charComp.CheckDodgedArmSwing();
					}
				}));
				
				float timeToEnableCollider = Time.time + waitToEnableSwingCollider;
				while (Time.time < timeToEnableCollider)
				{
					if (_armAnimStates[i] == RobotBossArmAnimState.Swing)
						yield return null;
					else
						yield break;
				}
				
				if (_armAnimStates[i] == RobotBossArmAnimState.Swing)
				{
					if (null != armAttackObject)
						robotBoss.armAttackObjects[i].collider.enabled = true;
					else
						Debug.Log(name + "::ModelHelper_RobotBoss::SwingArmCoroutine] null armAttackObject");
				}
				else
				{
					Debug.Log(name + "::ModelHelper_RobotBoss::SwingArmCoroutine] _armAnimStates != Swing: " + _armAnimStates[i].ToString());
				}
			}
		}
	}
	
	public void SwingArms()
	{
		for (int i = 0, iLen = armAnims.Length; i < iLen; ++i)
			SwingArm(i);
	}
	
	/// <summary>
	/// Death is set without checking the current state, and its layer 3 clip overrides any punch or
	/// swing still playing.
	/// </summary>
	public void DeathArm(int i)
	{
		if (i < 0 || i >= armAnims.Length)
			i = i % armAnims.Length;
		
		if (null != _armAnims[i])
		{
			_armAnimStates[i] = RobotBossArmAnimState.Death;
			_armAnims[i].CrossFade("robot_boss_arm_death");
		}
	}
	
	public void DeathArms()
	{
		for (int i = 0, iLen = armAnims.Length; i < iLen; ++i)
			DeathArm(i);
	}
	
	public void IdleSpecialArm(int i)
	{
		StartCoroutine(IdleSpecialArmCoroutine(i));
	}
	
	/// <summary>
	/// Marks the arm IdleSpecial and plays that clip. After waitToDisableIdleSpecial seconds (1.0
	/// by default) it returns the arm to idle, unless a punch, swing, death or idle call has
	/// changed the state first.
	/// </summary>
	private IEnumerator IdleSpecialArmCoroutine(int i)
	{
		if (i < 0 || i >= armAnims.Length)
			i = i % armAnims.Length;
		
		if (null != _armAnims[i])
		{
			_armAnimStates[i] = RobotBossArmAnimState.IdleSpecial;
			StartCoroutine(_armAnims[i].CrossFade("robot_boss_arm_idle_special", i, (idx) =>
			{
				if (_armAnimStates[idx] == RobotBossArmAnimState.IdleSpecial)
					IdleArm(idx);
			}));
		}
		
		float timeToDisableIdleSpecial = Time.time + waitToDisableIdleSpecial;
		while (Time.time < timeToDisableIdleSpecial)
		{
			if (_armAnimStates[i] == RobotBossArmAnimState.IdleSpecial)
				yield return null;
			else
				yield break;
		}
		
		if (_armAnimStates[i] == RobotBossArmAnimState.IdleSpecial)
			IdleArm(i);
	}
	
	public void IdleSpecialArms()
	{
		for (int i = 0, iLen = armAnims.Length; i < iLen; ++i)
			IdleSpecialArm(i);
	}
	
	/// <summary>
	/// Starts one arm at a time with interval seconds between them; it also waits after the last
	/// arm, so three arms at 0.5 take 1.5 seconds to finish.
	/// </summary>
	public IEnumerator IdleSpecialArmsWithInterval(float interval)
	{
		var armAnimsLength = armAnims.Length;
		for (int i = 0; i < armAnimsLength; i++) {
			IdleSpecialArm(i);
			yield return new WaitForSeconds(interval);
		}
	}
	
	public void SpawnSoundOnDoorClose() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDoorClose, this.transform); }
	public void SpawnSoundOnDoorOpen() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDoorOpen, this.transform); }
	public void SpawnSoundOnDoorWarning() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDoorWarning, this.transform); }
	
	/// <summary>
	/// Plays the arm-out sound and schedules the arm-in sound 1.5 seconds later through Invoke.
	/// </summary>
	public void SpawnSoundOnArmOut() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnArmOut, this.transform); Invoke("SpawnSoundOnArmIn", 1.5f); }
	public void SpawnSoundOnArmIn() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnArmIn, this.transform); }
	
	public void SpawnSoundOnEyeClose() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeClose, this.transform); }
	public void SpawnSoundOnEyeDamage() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeDamage, this.transform); }
	public void SpawnSoundOnEyeFire() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeFire, this.transform); }
	public void SpawnSoundOnEyeOpen() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeOpen, this.transform); }
	public void SpawnSoundOnEyeOrbPickup() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeOrbPickup, this.transform); }
	/// <summary>
	/// Unlike the other sound methods, returns the spawned transform so the caller can keep hold of
	/// the rotate sound.
	/// </summary>
	public Transform SpawnSoundOnEyeRotate() { Railrider rr = Railrider.Instance; return rr.prefabManager.SpawnOnTransform(soundOnEyeRotate, this.transform); }
	public void SpawnSoundOnEyeSweep() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeSweep, this.transform); }
	public void SpawnSoundOnEyeWarning() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnEyeWarning, this.transform); }
	
	public void SpawnSoundOnDeathFalling() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDeathFalling, this.transform); }
	public void SpawnSoundOnDeathGroan() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDeathGroan, this.transform); }
	public void SpawnSoundOnDeathHeave() { Railrider rr = Railrider.Instance; rr.prefabManager.SpawnOnTransform(soundOnDeathHeave, this.transform); }
	
	/// <summary>
	/// smoothDeltaTime makes the drill turn at about 30 degrees per second around its local forward
	/// axis, against the positive direction.
	/// </summary>
	void Update()
	{
		float delta = Time.smoothDeltaTime;
		if (null != drillSpawner && null != drillSpawner.transformer)
			drillSpawner.transform.Rotate(Vector3.forward, delta * (-30f));
	}
}
