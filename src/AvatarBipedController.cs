/*
 * Drives a living entity's biped model through its Animator. Awake finds Graphics/Model and picks
 * its first child as the model; SwitchModelAndView then finds that model's Animator and its head
 * and right-hand bones, and can be called again to swap models. Update and LateUpdate work only
 * while an Animator exists and the model is active. Attack, firing and hit calls reset the idle
 * time and write timers or animator parameters. The stun, limb and special-attack members do
 * nothing in this base class.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Drives the animator of a living entity's biped model: the model under Graphics/Model, its
/// bones, and the animator parameters of attacks, hits and the like.
/// </summary>
public class AvatarBipedController : MonoBehaviour
{
	protected EntityAlive entityLiving;

	protected Animator anim;

	protected AnimatorStateInfo currentBaseState;

	protected HashSet<int> deathStates;

	protected Transform modelTransform;

	protected Transform bipedTransform;

	protected Transform meshTransform;

	protected Transform head;

	protected Transform rightHand;

	public Transform rightHandItemTransform;

	protected string modelName;

	protected bool bMale;

	protected bool bFPV;

	protected float idleTime;

	protected float timeAttackAnimationPlaying;

	protected float timeUseAnimationPlaying;

	protected int weaponFireTicks;

	protected virtual void Awake()
	{
		entityLiving = GetComponent<EntityAlive>();
		// Must be set before SwitchModelAndView, which searches for the model under it.
		modelTransform = transform.Find("Graphics/Model");
		assignStates();
		// The starting view is third person and male, whatever the model.
		SwitchModelAndView(modelTransform.GetChild(0).name, false, true);
	}

	public virtual void SwitchModelAndView(string _modelName, bool _bFPV, bool _bMale)
	{
		modelName = _modelName;
		bFPV = _bFPV;
		bMale = _bMale;
		// The Animator and bones are looked up under the chosen model, so switching models rebinds
		// all three.
		bipedTransform = modelTransform.Find(_modelName);
		anim = bipedTransform.GetComponentInChildren<Animator>();
		assignBodyParts();
	}

	protected virtual void assignStates()
	{
	}

	protected virtual void assignBodyParts()
	{
		head = bipedTransform.FindInChilds("Head");
		// The bone's name comes from the entity, so each kind of entity can use its own hand bone.
		rightHand = bipedTransform.FindInChilds(entityLiving.GetRightHandTransformName());
	}

	protected virtual void setLayerWeights()
	{
	}

	protected virtual void updateLayerStateInfo()
	{
		currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
	}

	protected virtual void updateSpineRotation()
	{
	}

	protected virtual void Update()
	{
		// With no Animator or a hidden model, layer weights are left alone.
		if (anim != null && bipedTransform.gameObject.activeInHierarchy)
		{
			setLayerWeights();
		}
	}

	protected virtual void LateUpdate()
	{
		if (anim != null && bipedTransform.gameObject.activeInHierarchy)
		{
			// Reads the base layer, layer 0, before the spine rotation.
			updateLayerStateInfo();
			updateSpineRotation();
		}
	}

	public virtual Transform GetRightHandTransform()
	{
		return rightHand;
	}

	public virtual void SetLookPosition(Vector3 _pos)
	{
	}

	public virtual void StartAnimationAttack()
	{
		idleTime = 0f;
		// Attack and firing both set three fire ticks; only an attack also starts the 0.3 timer.
		weaponFireTicks = 3;
		timeAttackAnimationPlaying = 0.3f;
	}

	public virtual bool IsAnimationAttackPlaying()
	{
		// True while the attack timer is above zero.
		return timeAttackAnimationPlaying > 0f;
	}

	public virtual void StartAnimationFiring()
	{
		idleTime = 0f;
		weaponFireTicks = 3;
	}

	public virtual void StartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random)
	{
		InternalStartAnimationHit(_bodyPart, _dir, _hitDamage, _criticalHit, _movementState, random);
	}

	protected void InternalStartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random)
	{
		idleTime = 0f;
		// Each hit detail goes to its own animator parameter; the body part is passed as its
		// enum's integer.
		anim.SetInteger("HitBodyPart", (int)_bodyPart);
		anim.SetInteger("HitDirection", _dir);
		anim.SetInteger("HitDamage", _hitDamage);
		anim.SetBool("isCritical", _criticalHit);
		anim.SetInteger("MovementState", _movementState);
		anim.SetFloat("HitRandomValue", random);
	}

	/// <summary>
	/// These base checks always report false.
	/// </summary>
	public virtual bool IsAnimationHitRunning()
	{
		return false;
	}

	public virtual bool IsAnimationSpecialAttackPlaying()
	{
		return false;
	}

	public virtual void StartAnimationSpecialAttack()
	{
	}

	public virtual bool IsAnimationSpecialAttack2Playing()
	{
		return false;
	}

	public virtual void StartAnimationSpecialAttack2()
	{
	}

	public virtual bool IsAnimationRagingPlaying()
	{
		return false;
	}

	public virtual void StartAnimationRaging()
	{
	}

	public virtual void RemoveLimb(EnumBodyPartHit _bodyPart, bool restoreState)
	{
	}

	public virtual void CrippleLimb(EnumBodyPartHit _bodyPart, bool restoreState)
	{
	}

	public virtual void TurnIntoCrawler(bool restoreState)
	{
	}

	/// <summary>
	/// A stun has no effect here.
	/// </summary>
	public virtual void BeginStun(EnumEntityStunType stun, EnumBodyPartHit _bodyPart, bool _criticalHit, float random)
	{
	}

	public virtual void EndStun()
	{
	}
}
