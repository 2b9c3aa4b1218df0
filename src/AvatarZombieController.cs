/*
 * Drives a zombie-type biped's Animator from gameplay calls. It hashes the state names it needs
 * once, caches each layer's current state, and clears one-shot parameters after the Animator has
 * entered a matching state or a tick count runs out. The reset parameters are attack, jump, hit,
 * special attacks and rage. The Start methods set parameters plus short second-based timers.
 * Update counts those timers down and feeds climbing data, LateUpdate performs the resets and
 * eases the look-at weight, and OnAnimatorIK turns the head toward the stored look position.
 * Layers are used as 0 base, 1 override, 2 additive and 3 full-body overlay.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AvatarZombieController : AvatarBipedController, IOnAnimatorIKCallback
{
	/// <summary>
	/// Attack state hashes on the override and full-body overlay layers. Seeing any of them in
	/// LateUpdate resets the ZombieAttack integer, so each request plays only once.
	/// </summary>
	private HashSet<int> attackStates;

	/// <summary>
	/// Base-layer state hashes whose presence clears the Jump bool.
	/// </summary>
	private HashSet<int> jumpStates;

	/// <summary>
	/// Hit and pain state hashes, matched against the override, overlay and additive layers by
	/// IsAnimationHitRunning. It is protected so subclasses can rebuild or extend it.
	/// </summary>
	protected HashSet<int> hitStates;

	/// <summary>
	/// State info of layer 1, refreshed by updateLayerStateInfo; layers 3 and 2 are cached in the
	/// next two fields.
	/// </summary>
	protected AnimatorStateInfo currentOverrideLayer;

	protected AnimatorStateInfo currentFullBodyOverlayLayer;

	protected AnimatorStateInfo currentAdditiveLayer;

	/// <summary>
	/// Head target. Vector3.zero means no target, and OnAnimatorIK then skips SetLookAtPosition.
	/// </summary>
	private Vector3 lookAtPosition = Vector3.zero;

	/// <summary>
	/// Applied look-at weight, eased toward lookAtTargetWeight in LateUpdate and forced to 0 while
	/// blocked.
	/// </summary>
	private float lookAtWeight;

	/// <summary>
	/// 1 while SetLookPosition holds a usable position, otherwise 0.
	/// </summary>
	private float lookAtTargetWeight;

	/// <summary>
	/// Set by StartAnimationHit and cleared once a hit state is reached. While true, LateUpdate
	/// keeps the look weight at 0 so the head does not fight the hit reaction.
	/// </summary>
	protected bool bBlockLookPosition;

	/// <summary>
	/// Seconds left in which IsAnimationSpecialAttackPlaying reports true. Set to 0.3 and counted
	/// down in Update; the next two fields work the same way.
	/// </summary>
	protected float timeSpecialAttackPlaying;

	protected float timeSpecialAttack2Playing;

	protected float timeRagePlaying;

	/// <summary>
	/// LateUpdate calls left before the SpecialAttack bool is cleared. This counts frames, not
	/// time, unlike the matching seconds field.
	/// </summary>
	protected int specialAttackTicks;

	protected int specialAttack2Ticks;

	protected int ragingTicks;

	protected void Start()
	{
		// Registers this object as the receiver of the child's IK callback, which is how
		// OnAnimatorIK here gets invoked. If no such child exists, this code hooks nothing up and
		// no look-at is applied.
		OnAnimatorIKForwardCall forwardCall = base.transform.GetComponentInChildren<OnAnimatorIKForwardCall>();
		if (forwardCall != null)
		{
			forwardCall.Callback = this;
		}
	}

	protected override void assignStates()
	{
		// Names are full "Layer.State" paths hashed with Animator.StringToHash and compared with
		// AnimatorStateInfo.nameHash. If a state in the controller is renamed or moved, it
		// silently stops matching. Duplicate entries would simply be ignored by the HashSet.
		HashSet<int> hashSet = new HashSet<int>();
		hashSet.Add(Animator.StringToHash("OverrideLayer.ZombieAttack01"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.ZombieAttack02"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.spiderzombieAttack01"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.spiderzombieAttack02"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieAttack01"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieAttack02"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieMovingAttack01"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieMovingAttack02"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.spiderzombieAttack01"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.spiderzombieAttack02"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.ZombieCrawlAttack01"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.ZombieCrawlAttack02"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.spiderAttack01"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.spiderAttack02"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.meleeForwardA"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.meleeForwardB"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.ZombieBite"));
		hashSet.Add(Animator.StringToHash("OverrideLayer.meleeForwardFat"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieCrawlAttack01"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieCrawlAttack02"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.spiderAttack01"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.spiderAttack02"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.meleeForwardA"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.meleeForwardB"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.ZombieBite"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.crawlerBite"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.meleeForwardFat"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.vomitReaction"));
		hashSet.Add(Animator.StringToHash("FullBodyOverlays.vomit"));
		this.attackStates = hashSet;
		hashSet = new HashSet<int>();
		// Base Layer.spiderJumpUp is in this set and also in deathStates, so reaching it both
		// clears Jump and matches a death state.
		hashSet.Add(Animator.StringToHash("Base Layer.zombieJump"));
		hashSet.Add(Animator.StringToHash("Base Layer.spiderJumpUp"));
		hashSet.Add(Animator.StringToHash("Base Layer.crawlerClimbUp1m"));
		this.jumpStates = hashSet;
		hashSet = new HashSet<int>
		{
			Animator.StringToHash("AdditiveLayer.ZombieHitFrontHead"),
			Animator.StringToHash("OverrideLayer.ZombieHitFront"),
			Animator.StringToHash("OverrideLayer.ZombieHitFrontHead"),
			Animator.StringToHash("HitDirection.ZombieHitBack"),
			Animator.StringToHash("HitDirection.ZombieHitFront"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHard"),
			Animator.StringToHash("HitDirection.ZombieHitFrontLeft"),
			Animator.StringToHash("HitDirection.ZombieHitFrontRight"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHead"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHead"),
			Animator.StringToHash("HitDirection.ZombieHitLeft"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHard"),
			Animator.StringToHash("HitDirection.ZombieHitRightHead"),
			Animator.StringToHash("HitDirection.ZombieHitRight"),
			Animator.StringToHash("HitDirection.ZombieHitRightHard"),
			Animator.StringToHash("HitDirection.ZombieHitCrawlForward"),
			Animator.StringToHash("HitDirection.ZombieHitCrawlLeft"),
			Animator.StringToHash("HitDirection.ZombieHitCrawlRight"),
			Animator.StringToHash("HitDirection.ZombieHitBack02"),
			Animator.StringToHash("HitDirection.ZombieHitFront02"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHard02"),
			Animator.StringToHash("HitDirection.ZombieHitFrontLeft02"),
			Animator.StringToHash("HitDirection.ZombieHitFrontRight02"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHead02"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHead02"),
			Animator.StringToHash("HitDirection.ZombieHitLeft02"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHard02"),
			Animator.StringToHash("HitDirection.ZombieHitRightHead02"),
			Animator.StringToHash("HitDirection.ZombieHitRight02"),
			Animator.StringToHash("HitDirection.ZombieHitRightHard02"),
			Animator.StringToHash("HitDirection.ZombieHitBack03"),
			Animator.StringToHash("HitDirection.ZombieHitFront03"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHard03"),
			Animator.StringToHash("HitDirection.ZombieHitFrontLeft03"),
			Animator.StringToHash("HitDirection.ZombieHitFrontRight03"),
			Animator.StringToHash("HitDirection.ZombieHitFrontHead03"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHead03"),
			Animator.StringToHash("HitDirection.ZombieHitLeft03"),
			Animator.StringToHash("HitDirection.ZombieHitLeftHard03"),
			Animator.StringToHash("HitDirection.ZombieHitRightHead03"),
			Animator.StringToHash("HitDirection.ZombieHitRight03"),
			Animator.StringToHash("HitDirection.ZombieHitRightHard03"),
			Animator.StringToHash("HitDirection.FatZombieHitBack"),
			Animator.StringToHash("HitDirection.FatZombieHitFront"),
			Animator.StringToHash("HitDirection.FatZombieHitFrontHard"),
			Animator.StringToHash("HitDirection.FatZombieHitFrontLeft"),
			Animator.StringToHash("HitDirection.FatZombieHitFrontRight"),
			Animator.StringToHash("HitDirection.FatZombieHitFrontHead"),
			Animator.StringToHash("HitDirection.FatZombieHitLeftHead"),
			Animator.StringToHash("HitDirection.FatZombieHitLeft"),
			Animator.StringToHash("HitDirection.FatZombieHitLeftHard"),
			Animator.StringToHash("HitDirection.FatZombieHitRightHead"),
			Animator.StringToHash("HitDirection.FatZombieHitRight"),
			Animator.StringToHash("HitDirection.FatZombieHitRightHard"),
			Animator.StringToHash("HitDirection.SnowZombieHitBack"),
			Animator.StringToHash("HitDirection.SnowZombieHitFront"),
			Animator.StringToHash("HitDirection.SnowZombieHitFrontHard"),
			Animator.StringToHash("HitDirection.SnowZombieHitFrontLeft"),
			Animator.StringToHash("HitDirection.SnowZombieHitFrontRight"),
			Animator.StringToHash("HitDirection.SnowZombieHitFrontHead"),
			Animator.StringToHash("HitDirection.SnowZombieHitLeftHead"),
			Animator.StringToHash("HitDirection.SnowZombieHitLeft"),
			Animator.StringToHash("HitDirection.SnowZombieHitLeftHard"),
			Animator.StringToHash("HitDirection.SnowZombieHitRightHead"),
			Animator.StringToHash("HitDirection.SnowZombieHitRight"),
			Animator.StringToHash("HitDirection.SnowZombieHitRightHard"),
			Animator.StringToHash("HitDirection.SpiderZombieHitBack"),
			Animator.StringToHash("HitDirection.SpiderZombieHitFront"),
			Animator.StringToHash("HitDirection.SpiderZombieHitFrontHard"),
			Animator.StringToHash("HitDirection.SpiderZombieHitFrontLeft"),
			Animator.StringToHash("HitDirection.SpiderZombieHitFrontRight"),
			Animator.StringToHash("HitDirection.SpiderZombieHitFrontHead"),
			Animator.StringToHash("HitDirection.SpiderZombieHitLeftHead"),
			Animator.StringToHash("HitDirection.SpiderZombieHitLeft"),
			Animator.StringToHash("HitDirection.SpiderZombieHitLeftHard"),
			Animator.StringToHash("HitDirection.SpiderZombieHitRightHead"),
			Animator.StringToHash("HitDirection.SpiderZombieHitRight"),
			Animator.StringToHash("HitDirection.SpiderZombieHitRightHard"),
			Animator.StringToHash("HitDirection.PainIdlingChestA"),
			Animator.StringToHash("HitDirection.PainIdlingChestB"),
			Animator.StringToHash("HitDirection.PainIdlingHeadA"),
			Animator.StringToHash("HitDirection.PainIdlingHeadB"),
			Animator.StringToHash("HitDirection.PainIdlingLeftArm"),
			Animator.StringToHash("HitDirection.PainIdlingRightArm"),
			Animator.StringToHash("HitDirection.PainIdlingLeftLeg"),
			Animator.StringToHash("HitDirection.PainIdlingRightLeg"),
			Animator.StringToHash("HitDirection.headFront"),
			Animator.StringToHash("HitDirection.headLeft"),
			Animator.StringToHash("HitDirection.headRight"),
			Animator.StringToHash("HitDirection.chestFront"),
			Animator.StringToHash("HitDirection.chestLeft"),
			Animator.StringToHash("HitDirection.chestRight"),
			Animator.StringToHash("HitDirection.PainWalkingChestA"),
			Animator.StringToHash("HitDirection.PainWalkingChestB"),
			Animator.StringToHash("HitDirection.PainWalkingHeadA"),
			Animator.StringToHash("HitDirection.PainWalkingHeadB"),
			Animator.StringToHash("HitDirection.PainWalkingLeftArmA"),
			Animator.StringToHash("HitDirection.PainWalkingLeftArmB"),
			Animator.StringToHash("HitDirection.PainWalkingRightArmA"),
			Animator.StringToHash("HitDirection.PainWalkingRightArmB"),
			Animator.StringToHash("HitDirection.PainWalkingLeftLeg"),
			Animator.StringToHash("HitDirection.PainWalkingRightLeg"),
			Animator.StringToHash("HitDirection.PainRunningChestA"),
			Animator.StringToHash("HitDirection.PainRunningChestB"),
			Animator.StringToHash("HitDirection.PainRunningHeadA"),
			Animator.StringToHash("HitDirection.PainRunningHeadB"),
			Animator.StringToHash("HitDirection.PainRunningLeftArmA"),
			Animator.StringToHash("HitDirection.PainRunningLeftArmB"),
			Animator.StringToHash("HitDirection.PainRunningRightArmA"),
			Animator.StringToHash("HitDirection.PainRunningRightArmB"),
			Animator.StringToHash("HitDirection.PainRunningLeftLeg"),
			Animator.StringToHash("HitDirection.PainRunningRightLeg"),
			Animator.StringToHash("HitDirection.PainTwitchFrontHead"),
			Animator.StringToHash("HitDirection.PainTwitchLeftHead"),
			Animator.StringToHash("HitDirection.PainTwitchRightHead"),
			Animator.StringToHash("HitDirection.PainIdlingHead"),
			Animator.StringToHash("HitDirection.PainIdlingLower"),
			Animator.StringToHash("HitDirection.PainIdlingUpper"),
			Animator.StringToHash("HitDirection.PainRunningHead"),
			Animator.StringToHash("HitDirection.PainRunningLower"),
			Animator.StringToHash("HitDirection.PainRunningUpper")
		};
		this.hitStates = hashSet;
		hashSet = new HashSet<int>
		{
			Animator.StringToHash("Base Layer.FatZombieCopDeath"),
			Animator.StringToHash("Base Layer.deathIdlingChestA"),
			Animator.StringToHash("Base Layer.deathIdlingHeadA"),
			Animator.StringToHash("Base Layer.deathIdlingLeftArmA"),
			Animator.StringToHash("Base Layer.deathIdlingRightArmA"),
			Animator.StringToHash("Base Layer.deathIdlingLeftLegA"),
			Animator.StringToHash("Base Layer.deathIdlingRightLegA"),
			Animator.StringToHash("Base Layer.deathHeavyChestA"),
			Animator.StringToHash("Base Layer.deathHeavyChestB"),
			Animator.StringToHash("Base Layer.deathHeavyHeadA"),
			Animator.StringToHash("Base Layer.deathHeavyHeadB"),
			Animator.StringToHash("Base Layer.deathHeavyLeftArmA"),
			Animator.StringToHash("Base Layer.deathHeavyLeftArmB"),
			Animator.StringToHash("Base Layer.deathHeavyRightArmA"),
			Animator.StringToHash("Base Layer.deathHeavyRightArmB"),
			Animator.StringToHash("Base Layer.deathHeavyLeftLeg"),
			Animator.StringToHash("Base Layer.deathHeavyRightLeg"),
			Animator.StringToHash("Base Layer.deathRunningChestA"),
			Animator.StringToHash("Base Layer.deathRunningChestB"),
			Animator.StringToHash("Base Layer.deathRunningHeadA"),
			Animator.StringToHash("Base Layer.deathRunningHeadB"),
			Animator.StringToHash("Base Layer.deathRunningLeftArmA"),
			Animator.StringToHash("Base Layer.deathRunningLeftArmB"),
			Animator.StringToHash("Base Layer.deathRunningRightArmA"),
			Animator.StringToHash("Base Layer.deathRunningRightArmB"),
			Animator.StringToHash("Base Layer.deathRunningLeftLegA"),
			Animator.StringToHash("Base Layer.deathRunningRightLegA"),
			Animator.StringToHash("Base Layer.deathWalkingChestA"),
			Animator.StringToHash("Base Layer.deathWalkingChestB"),
			Animator.StringToHash("Base Layer.deathWalkingHeadA"),
			Animator.StringToHash("Base Layer.deathWalkingHeadB"),
			Animator.StringToHash("Base Layer.deathWalkingHeadC"),
			Animator.StringToHash("Base Layer.deathWalkingHeadD"),
			Animator.StringToHash("Base Layer.headBack"),
			Animator.StringToHash("Base Layer.headFront"),
			Animator.StringToHash("Base Layer.headLeft"),
			Animator.StringToHash("Base Layer.headLeftA"),
			Animator.StringToHash("Base Layer.headLeftB"),
			Animator.StringToHash("Base Layer.headLeftC"),
			Animator.StringToHash("Base Layer.headLeftD"),
			Animator.StringToHash("Base Layer.headLeftE"),
			Animator.StringToHash("Base Layer.headRight"),
			Animator.StringToHash("Base Layer.deathWalkingLeftArmA"),
			Animator.StringToHash("Base Layer.deathWalkingLeftArmB"),
			Animator.StringToHash("Base Layer.deathWalkingRightArmA"),
			Animator.StringToHash("Base Layer.deathWalkingRightArmB"),
			Animator.StringToHash("Base Layer.deathWalkingLeftLegA"),
			Animator.StringToHash("Base Layer.deathWalkingRightLegA"),
			Animator.StringToHash("Base Layer.deathSpiderIdleA"),
			Animator.StringToHash("Base Layer.deathSpiderIdleB"),
			Animator.StringToHash("Base Layer.deathSpiderMovingA"),
			Animator.StringToHash("Base Layer.deathSpiderMovingB"),
			Animator.StringToHash("Base Layer.deathSpiderMovingC"),
			Animator.StringToHash("Base Layer.spiderJumpUp"),
			Animator.StringToHash("Base Layer.runningExplode")
		};
		// deathStates is inherited; this override only fills it.
		this.deathStates = hashSet;
	}

	protected override void setLayerWeights()
	{
		// The additive layer (2) gets weight 0, so it adds no pose, yet its current state is still
		// read for hit detection.
		this.anim.SetLayerWeight(1, 1f);
		this.anim.SetLayerWeight(2, 0f);
		this.anim.SetLayerWeight(3, 1f);
	}

	protected override void updateLayerStateInfo()
	{
		// Indices 3 and 2 map to the overlay and additive fields respectively, not in field order.
		this.currentBaseState = this.anim.GetCurrentAnimatorStateInfo(0);
		this.currentOverrideLayer = this.anim.GetCurrentAnimatorStateInfo(1);
		this.currentFullBodyOverlayLayer = this.anim.GetCurrentAnimatorStateInfo(3);
		this.currentAdditiveLayer = this.anim.GetCurrentAnimatorStateInfo(2);
	}

	protected override void LateUpdate()
	{
		// The base class runs first. The checks below then return early for an inactive biped or a
		// disabled Animator, which also pauses the look-weight easing and the tick counters.
		base.LateUpdate();
		if (!this.bipedTransform.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!this.anim.enabled)
		{
			return;
		}
		// Resets happen only while the base layer is not transitioning, so all of them wait out a
		// base-layer blend, including those read from other layers.
		if (!this.anim.IsInTransition(0))
		{
			// Example: StartAnimationAttack sets ZombieAttack to 2 and the overlay enters
			// ZombieAttack02. The next LateUpdate sees that hash and writes 0, so the attack does
			// not retrigger when the state ends.
			if (this.anim.GetInteger("ZombieAttack") != 0)
			{
				if (this.attackStates.Contains(this.currentOverrideLayer.nameHash) || this.attackStates.Contains(this.currentFullBodyOverlayLayer.nameHash))
				{
					this.anim.SetInteger("ZombieAttack", 0);
				}
			}
			if (this.jumpStates.Contains(this.currentBaseState.nameHash))
			{
				this.anim.SetBool("Jump", false);
			}
			// A hit clears only once a hit state is actually running. That reset also drops
			// isCritical and lifts the look-at block set by StartAnimationHit.
			if (this.anim.GetInteger("HitBodyPart") != 0 && this.IsAnimationHitRunning())
			{
				this.anim.SetInteger("HitBodyPart", 0);
				this.anim.SetBool("isCritical", false);
				this.bBlockLookPosition = false;
			}
		}
		// Lerp with t = deltaTime closes that fraction of the remaining gap each frame. At 60 fps,
		// t ≈ 0.0167, so a weight of 0 becomes about 0.0167 after the first frame and approaches 1
		// exponentially, at a rate that depends on frame rate.
		this.lookAtWeight = Mathf.Lerp(this.lookAtWeight, this.lookAtTargetWeight, Time.deltaTime);
		if (this.bBlockLookPosition || !this.isAllowLookPosition())
		{
			// Forcing 0 here means that once the block lifts, the weight ramps up again from 0
			// instead of jumping back.
			this.lookAtWeight = 0f;
		}
		if (this.anim.GetBool("SpecialAttack"))
		{
			// Pre-decrement with ticks = 3 gives 2, 1, 0, so the bool is cleared on the third
			// LateUpdate after it was set. The Rage and SpecialAttack2 blocks below follow the
			// same count.
			if (--this.specialAttackTicks <= 0)
			{
				this.anim.SetBool("SpecialAttack", false);
			}
		}
		if (this.anim.GetBool("SpecialAttack2"))
		{
			if (--this.specialAttack2Ticks <= 0)
			{
				this.anim.SetBool("SpecialAttack2", false);
			}
		}
		if (this.anim.GetBool("Rage"))
		{
			if (--this.ragingTicks <= 0)
			{
				this.anim.SetBool("Rage", false);
			}
		}
	}

	public override void StartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random)
	{
		base.StartAnimationHit(_bodyPart, _dir, _hitDamage, _criticalHit, _movementState, random);
		// Blocks head look-at until LateUpdate sees a hit state start and clears the block.
		this.bBlockLookPosition = true;
	}

	/// <summary>
	/// Override point for subclasses to veto look-at; when it returns false, LateUpdate zeroes the
	/// weight each frame.
	/// </summary>
	protected virtual bool isAllowLookPosition()
	{
		return true;
	}

	public override bool IsAnimationHitRunning()
	{
		// True if a hit state is current on any of layers 1, 3 or 2, using the infos cached by
		// updateLayerStateInfo.
		return this.hitStates.Contains(this.currentOverrideLayer.nameHash) || this.hitStates.Contains(this.currentFullBodyOverlayLayer.nameHash) || this.hitStates.Contains(this.currentAdditiveLayer.nameHash);
	}

	public override void StartAnimationAttack()
	{
		// The base call always runs, even when the biped is inactive; only the parameter write
		// below is skipped.
		base.StartAnimationAttack();
		if (!this.bipedTransform.gameObject.activeInHierarchy)
		{
			return;
		}
		// The integer overload of Random.Range excludes the maximum, so this picks 1 or 2.
		// LateUpdate resets it to 0 once an attack state is entered.
		this.anim.SetInteger("ZombieAttack", UnityEngine.Random.Range(1, 3));
	}

	public override void SetLookPosition(Vector3 _pos)
	{
		// A squared length of 0.001 is a length of about 0.032, so any position that close to the
		// world origin counts as "no target".
		if (_pos.sqrMagnitude > 0.001f)
		{
			this.lookAtTargetWeight = 1f;
			this.lookAtPosition = _pos;
		}
		else
		{
			// Only the target weight drops here. The applied weight then decays gradually through
			// the Lerp in LateUpdate.
			this.lookAtTargetWeight = 0f;
			this.lookAtPosition = Vector3.zero;
		}
	}

	public override bool IsAnimationSpecialAttackPlaying()
	{
		// Time-based: true for 0.3 seconds after StartAnimationSpecialAttack, independent of when
		// the Animator bool is cleared.
		return this.timeSpecialAttackPlaying > 0f;
	}

	public override void StartAnimationSpecialAttack()
	{
		// Two clocks start together: the Animator bool lasts three LateUpdate calls, and the query
		// flag lasts 0.3 seconds of Update time. idleTime is inherited and reset to 0 here.
		this.idleTime = 0f;
		this.specialAttackTicks = 3;
		this.anim.SetBool("SpecialAttack", true);
		this.timeSpecialAttackPlaying = 0.3f;
	}

	public override bool IsAnimationSpecialAttack2Playing()
	{
		// True for 0.3 seconds after StartAnimationSpecialAttack2.
		return this.timeSpecialAttack2Playing > 0f;
	}

	public override void StartAnimationSpecialAttack2()
	{
		this.idleTime = 0f;
		// Same pattern as StartAnimationSpecialAttack, using the SpecialAttack2 bool and its own
		// counters.
		this.specialAttack2Ticks = 3;
		this.anim.SetBool("SpecialAttack2", true);
		this.timeSpecialAttack2Playing = 0.3f;
	}

	public override bool IsAnimationRagingPlaying()
	{
		// True for 0.3 seconds after StartAnimationRaging.
		return this.timeRagePlaying > 0f;
	}

	public override void StartAnimationRaging()
	{
		this.idleTime = 0f;
		// The Rage bool stays set for three LateUpdate calls, and the query reports raging for 0.3
		// seconds.
		this.ragingTicks = 3;
		this.anim.SetBool("Rage", true);
		this.timeRagePlaying = 0.3f;
	}

	protected override void Update()
	{
		base.Update();
		// The timers count down before the activity checks, so they still expire while the biped
		// is inactive or the Animator is disabled. They may end slightly below 0, which the > 0
		// tests treat as expired. timeAttackAnimationPlaying and timeUseAnimationPlaying are
		// inherited.
		if (this.timeAttackAnimationPlaying > 0f)
		{
			this.timeAttackAnimationPlaying -= Time.deltaTime;
		}
		if (this.timeUseAnimationPlaying > 0f)
		{
			this.timeUseAnimationPlaying -= Time.deltaTime;
		}
		if (this.timeSpecialAttackPlaying > 0f)
		{
			this.timeSpecialAttackPlaying -= Time.deltaTime;
		}
		if (this.timeSpecialAttack2Playing > 0f)
		{
			this.timeSpecialAttack2Playing -= Time.deltaTime;
		}
		if (this.timeRagePlaying > 0f)
		{
			this.timeRagePlaying -= Time.deltaTime;
		}
		if (!this.bipedTransform.gameObject.activeInHierarchy)
		{
			return;
		}
		if (!this.anim.enabled)
		{
			return;
		}
		// Riding an elevator is animated the same as climbing, passing the entity's vertical
		// speed. Otherwise the parameters are reset so the climb state is not left on.
		if (this.entityLiving.IsInElevator() || this.entityLiving.Climbing)
		{
			this.anim.SetBool("IsClimbing", true);
			this.anim.SetFloat("VerticalSpeed", this.entityLiving.speedVertical);
		}
		else
		{
			this.anim.SetBool("IsClimbing", false);
			this.anim.SetFloat("VerticalSpeed", 0f);
		}
	}

	public void OnAnimatorIK(int layerIndex)
	{
		// The arguments are overall weight, body weight 0 and head weight 1, so only the head
		// turns, scaled by the eased lookAtWeight.
		this.anim.SetLookAtWeight(this.lookAtWeight, 0f, 1f);
		// The position is sent only while a target is active and non-zero. After SetLookPosition
		// clears the target, no new position is sent while the weight decays.
		if (this.lookAtTargetWeight > 0f && this.lookAtPosition != Vector3.zero)
		{
			this.anim.SetLookAtPosition(this.lookAtPosition);
		}
	}
}
