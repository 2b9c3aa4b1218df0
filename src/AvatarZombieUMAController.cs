/*
 * Drives the Animator of a humanoid zombie model. It picks which model child to show and wires
 * root motion and the held item onto it, then each frame keeps one-shot animator parameters in
 * step with what the layers are actually playing. assignStates hashes state names once,
 * updateLayerStateInfo caches layers 0 to 3, and LateUpdate checks those caches to clear
 * ZombieAttack, Jump and HitBodyPart once their animation has begun. Each Start method sets a bool
 * plus two countdowns: ticks that LateUpdate uses to switch the bool off, and seconds that Update
 * drains and the IsAnimation...Playing queries read.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarZombieUMAController : AvatarBipedController
{
    #region State reference
    /// <summary>
    /// Hashes of attack states on the override and full-body overlay layers; LateUpdate resets
    /// ZombieAttack to 0 once either layer is in one of them.
    /// </summary>
    private HashSet<int> attackStates;

    /// <summary>
    /// Hash of the override-layer jump state; reaching it lets LateUpdate clear the Jump bool.
    /// </summary>
    private int jumpState;

    /// <summary>
    /// Hashes of hit and pain states on the additive, override and HitDirection layers, read by
    /// IsAnimationHitRunning.
    /// </summary>
    private HashSet<int> hitStates;
    #endregion

    /// <summary>
    /// Per-frame snapshots of layers 1, 3 and 2, filled by updateLayerStateInfo and compared by
    /// nameHash against the sets above.
    /// </summary>
    protected AnimatorStateInfo currentOverrideLayer;
    protected AnimatorStateInfo currentFullBodyOverlayLayer;
    protected AnimatorStateInfo currentAdditiveLayer;

    protected override void assignStates() {
        // Full Layer.State paths are hashed so they compare directly with
        // AnimatorStateInfo.nameHash; a name with no matching state in the controller simply never
        // matches.
        attackStates = new HashSet<int>
        {
            Animator.StringToHash("OverrideLayer.ZombieAttack01"),
            Animator.StringToHash("OverrideLayer.ZombieAttack02"),
            Animator.StringToHash("OverrideLayer.spiderzombieAttack01"),
            Animator.StringToHash("OverrideLayer.spiderzombieAttack02"),
            Animator.StringToHash("FullBodyOverlays.ZombieAttack01"),
            Animator.StringToHash("FullBodyOverlays.ZombieAttack02"),
            Animator.StringToHash("FullBodyOverlays.spiderzombieAttack01"),
            Animator.StringToHash("FullBodyOverlays.spiderzombieAttack02"),
            Animator.StringToHash("OverrideLayer.ZombieCrawlAttack01"),
            Animator.StringToHash("OverrideLayer.ZombieCrawlAttack02"),
        };

        jumpState = Animator.StringToHash("OverrideLayer.ZombieJump");

        hitStates = new HashSet<int>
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
        };

        // Assigned outright, since this override never calls base.assignStates.
        deathStates = new HashSet<int> { 
            Animator.StringToHash("Base Layer.FatZombieCopDeath")
        };
    }

    /// <summary>
    /// Indices match updateLayerStateInfo: the override layer 1 and full-body overlay 3 run at full
    /// weight, while the additive layer 2 is muted even though its state is still read.
    /// </summary>
    protected override void setLayerWeights() {
        anim.SetLayerWeight(1, 1f);
        anim.SetLayerWeight(2, 0f);
        anim.SetLayerWeight(3, 1f);
    }

    /// <summary>
    /// LateUpdate and IsAnimationHitRunning read these cached values rather than the Animator, so
    /// they reflect the frame in which this last ran.
    /// </summary>
    protected override void updateLayerStateInfo() {
        currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
        currentOverrideLayer = anim.GetCurrentAnimatorStateInfo(1);
        currentFullBodyOverlayLayer = anim.GetCurrentAnimatorStateInfo(3);
        currentAdditiveLayer = anim.GetCurrentAnimatorStateInfo(2);
    }

    /// <summary>
    /// Shows the model child named after _modelName, with an _FP suffix in first-person view, then
    /// rebinds parts, Animator, root motion and the held item to it.
    /// </summary>
    public override void SwitchModelAndView(string _modelName, bool _bFPV, bool _bMale)
    {
        bipedTransform = modelTransform.Find(_modelName + (_bFPV ? "_FP" : string.Empty));
        if (bipedTransform == null)
        {
            // Only the first-person lookup falls back to the plain name; in third person the plain
            // name is what already failed.
            if (_bFPV)
            {
                //The prefab name of fat zombie of fp fac is the same as the fat zombie 's model name.
                bipedTransform = modelTransform.Find(_modelName);
            }
        }

        // The model needs a child named body; assignBodyParts must come after bipedTransform is
        // set because it searches under it.
        meshTransform = bipedTransform.Find("body");
        modelName = _modelName;
        bMale = _bMale;
        bFPV = _bFPV;

        assignBodyParts();
        // Re-fetched after the switch and before any parameter below is written to it.
        anim = GetComponentInChildren<Animator>();
        anim.SetBool("IsMale", _bMale);

		// Root motion is wired only when the entity asks for it; an AvatarRootMotion already on
		// the model is reused, and Init runs only on a freshly added one.
		if (entityLiving.RootMotion) {
			AvatarRootMotion motion = bipedTransform.GetComponent<AvatarRootMotion>();
			if(motion == null)
            {
				motion = bipedTransform.gameObject.AddComponent<AvatarRootMotion>();
				motion.Init(this, anim); 
			}
		}

        // Moves an already spawned held item onto the Gunjoint found by assignBodyParts, then
        // takes its final local pose from the offset table keyed by the held item's hold type.
        if (rightHandItemTransform != null)
        {
            Vector3 oldEulerAngles = rightHandItemTransform != null ? rightHandItemTransform.localEulerAngles : Vector3.zero;
            rightHandItemTransform.parent = rightHand;
            rightHandItemTransform.localPosition = Vector3.zero;
            rightHandItemTransform.localEulerAngles = oldEulerAngles;

            Vector3 p = AnimationGunjointOffsetData.AnimationGunjointOffset[entityLiving.inventory.holdingItem.HoldType.Value].position;
            Vector3 r = AnimationGunjointOffsetData.AnimationGunjointOffset[entityLiving.inventory.holdingItem.HoldType.Value].rotation;
            rightHandItemTransform.localPosition = p;
            rightHandItemTransform.localEulerAngles = r;
        }

        //Initlize the state machine
        anim.SetInteger("WalkType", entityLiving.GetWalkType());
        anim.SetBool("IsDead", entityLiving.IsDead());
        anim.SetBool("IsFPV", bFPV);
        anim.SetBool("IsAlive", entityLiving.IsAlive());
    }

	protected override void LateUpdate () {
		
        base.LateUpdate();

        // Nothing below runs while the model is hidden, so pending parameters and tick counters
        // stay as they are until it is active again.
        if (!bipedTransform.gameObject.activeInHierarchy)
            return;

        // Transition is checked on the base layer only; ZombieAttack returns to 0 once the
        // override or full-body overlay layer is in an attack state, so one request plays once.
        if (!anim.IsInTransition(0))
        {
            if (anim.GetInteger("ZombieAttack") != 0)
            {
                if (attackStates.Contains(currentOverrideLayer.nameHash) || attackStates.Contains(currentFullBodyOverlayLayer.nameHash))
                {
                    anim.SetInteger("ZombieAttack", 0);
                }
            }
        }
        // Jump is cleared as soon as the override layer reaches the jump state, again only while
        // layer 0 is not transitioning.
        if (currentOverrideLayer.nameHash == jumpState)
        {
            if (!anim.IsInTransition(0))
            {
                anim.SetBool("Jump", false);
            }
        }
        // Clearing HitBodyPart also ends bFixedAnimationHitStart, which lets the look-at weight
        // recover after a hit.
        if (!anim.IsInTransition(0) && anim.GetInteger("HitBodyPart") != 0)
        {
            if (IsAnimationHitRunning())
            {
                anim.SetInteger("HitBodyPart", 0);
                anim.SetBool("isCritical", false);
                bFixedAnimationHitStart = false;
            }
        }

        // Moves a Time.deltaTime fraction of the way to fIKBodyWeight each frame; from 0 toward 1
        // at 0.02 s per frame it reads 0.02, then about 0.04, so reaching full weight takes
        // seconds.
        fAnimationCurveLookWeight = Mathf.Lerp(fAnimationCurveLookWeight, fIKBodyWeight, Time.deltaTime);

        // Held at 0 from StartAnimationHit until a hit state is seen, or whenever a subclass
        // disallows looking.
        if (bFixedAnimationHitStart || !isAllowLookPosition())
        {
            fAnimationCurveLookWeight = 0;
        }

        anim.SetLookAtWeight(fAnimationCurveLookWeight);

        // Started at 3 ticks: successive calls count 2, 1, then 0 and clear the bool on the third,
        // so the parameter stays true for three active frames.
        if (anim.GetBool("SpecialAttack"))
        {
            if (--specialAttackTicks <= 0)
            {
                anim.SetBool("SpecialAttack", false);
            }
        }

        // Same three-call countdown as SpecialAttack, in its own counter.
        if (anim.GetBool("SpecialAttack2"))
        {
            if (--specialAttack2Ticks <= 0)
            {
                anim.SetBool("SpecialAttack2", false);
            }
        }

        if (anim.GetBool("Rage"))
        {
            if(--ragingTicks <= 0)
            {
                anim.SetBool("Rage", false);
            }
        }
    }
	protected override void updateSpineRotation() {
    }

    /// <summary>
    /// Marks a hit as pending so LateUpdate holds the look-at weight at 0 until a hit state is seen
    /// playing.
    /// </summary>
    public override void StartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random)
    {
        base.StartAnimationHit(_bodyPart, _dir, _hitDamage, _criticalHit, _movementState, random);
        bFixedAnimationHitStart = true;
    }

    /// <summary>
    /// Hook for subclasses; returning false keeps the look-at weight at 0 every frame.
    /// </summary>
    protected virtual bool isAllowLookPosition() {
        return true;
    }

    /// <summary>
    /// True while the override, full-body overlay or additive layer, as last cached, is in any hit
    /// or pain state.
    /// </summary>
    public override bool IsAnimationHitRunning()
    {
        return hitStates.Contains(currentOverrideLayer.nameHash) || hitStates.Contains(currentFullBodyOverlayLayer.nameHash) || hitStates.Contains(currentAdditiveLayer.nameHash);
    }

    /// <summary>
    /// The base start runs even for a hidden model; only the animator request is skipped.
    /// </summary>
    public override void StartAnimationAttack() {
		base.StartAnimationAttack ();
		if (!bipedTransform.gameObject.activeInHierarchy)
			return;
        // Random.Range with int arguments excludes the upper bound, so this picks variant 1 or 2,
        // never 0, which LateUpdate treats as no request.
        anim.SetInteger("ZombieAttack", UnityEngine.Random.Range(1, 3));
    }

    /// <summary>
    /// Any position within about 0.032 units of the world origin (squared length 0.001) counts as
    /// no target and sets the look-at target weight to 0.
    /// </summary>
    public override void SetLookPosition(Vector3 _pos)
    {
        if (_pos.sqrMagnitude > 0.001)
        {
            anim.SetLookAtPosition(_pos);
            fIKBodyWeight = 1f;
        }
        else
        {
            fIKBodyWeight = 0f;
        }
    }

    /// <summary>
    /// Seconds left on each short-lived request; set to 0.3 by the Start methods, drained by Update
    /// and read by the IsAnimation...Playing queries.
    /// </summary>
    protected float timeSpecialAttackPlaying = 0f;
    protected float timeSpecialAttack2Playing = 0f;
    protected float timeRagePlaying = 0f;

    /// <summary>
    /// fIKBodyWeight is the target look-at weight from SetLookPosition; fAnimationCurveLookWeight
    /// is the smoothed value LateUpdate applies.
    /// </summary>
    protected float fIKBodyWeight;
    protected float fAnimationCurveLookWeight;
    protected bool bFixedAnimationHitStart;

    /// <summary>
    /// Goes by the 0.3 s timer, not the animator bool, so it can still report playing after the
    /// bool has been cleared.
    /// </summary>
    public override bool IsAnimationSpecialAttackPlaying()
    {
        return timeSpecialAttackPlaying > 0f;
    }

    /// <summary>
    /// LateUpdate calls left before each matching bool is reset to false.
    /// </summary>
    protected int specialAttackTicks = 0;
    protected int specialAttack2Ticks = 0;
    protected int ragingTicks = 0;

    /// <summary>
    /// Timer and ticks are independent: the bool lives three LateUpdates while the query reports
    /// playing for 0.3 s.
    /// </summary>
    public override void StartAnimationSpecialAttack()
    {
        idleTime = 0;
        specialAttackTicks = 3;
        anim.SetBool("SpecialAttack", true);
        timeSpecialAttackPlaying = 0.3f;
    }

    public override bool IsAnimationSpecialAttack2Playing()
    {
        return timeSpecialAttack2Playing > 0f;
    }

    public override void StartAnimationSpecialAttack2()
    {
        idleTime = 0;
        specialAttack2Ticks = 3;
        anim.SetBool("SpecialAttack2", true);
        timeSpecialAttack2Playing = 0.3f;
    }

    public override bool IsAnimationRagingPlaying()
    {
        return timeRagePlaying > 0f;
    }

    public override void StartAnimationRaging()
    {
        idleTime = 0;
        ragingTicks = 3;
        anim.SetBool("Rage", true);
        timeRagePlaying = 0.3f;
    }

    protected override void Update()
    {
        // Fetched before base.Update so it and the code below have an Animator even before
        // SwitchModelAndView runs.
        if (anim == null)
        {
            anim = GetComponentInChildren<Animator>();
        }
        base.Update();

        // Timers drain before the visibility check, so they expire on time while the model is
        // hidden; they may end slightly below 0, which the > 0 queries treat as finished.
        if (timeAttackAnimationPlaying > 0)
            timeAttackAnimationPlaying -= Time.deltaTime;
        if (timeUseAnimationPlaying > 0)
            timeUseAnimationPlaying -= Time.deltaTime;
        if (timeSpecialAttackPlaying > 0)
            timeSpecialAttackPlaying -= Time.deltaTime;
        if (timeSpecialAttack2Playing > 0)
            timeSpecialAttack2Playing -= Time.deltaTime;
        if (timeRagePlaying > 0)
            timeRagePlaying -= Time.deltaTime;

        if (!bipedTransform.gameObject.activeInHierarchy)
            return;

        // Elevators are animated as climbing; VerticalSpeed is reset to 0 whenever neither
        // applies.
        if (entityLiving.IsInElevator() || entityLiving.Climbing)
        {
            anim.SetBool("IsClimbing", true);
            anim.SetFloat("VerticalSpeed", entityLiving.speedVertical);
        }
        else
        {
            anim.SetBool("IsClimbing", false);
            anim.SetFloat("VerticalSpeed", 0);
        }
    }

    protected override void assignBodyParts()
    {
        rightHand = bipedTransform.FindInChilds("Gunjoint");
    }

    /// <summary>
    /// Returns the Gunjoint found by assignBodyParts, the transform held items are parented to.
    /// </summary>
    public override Transform GetRightHandTransform()
    {
        return rightHand;
    }

    public Transform GetHeadTransform()
    {
        return head;
    }
}
