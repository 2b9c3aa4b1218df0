/*
 * Drives the animator for one zombie avatar: it finds bones and tagged gore anchors, hides severed
 * parts by scaling their bones to zero and attaching gore prefabs, and moves the walk type to
 * leg-damaged or crawling. The bone fields are set only in assignBodyParts, so RemoveLimb depends
 * on it having run first. TurnIntoCrawler records _timeRemoved and raises bFallingFromCrawlState.
 * For the next two seconds hit animations are skipped, and animator layer 2 stays muted until its
 * transition ends or LateUpdate's two-second timeout clears the flag. The attack choice depends on
 * which arm flags RemoveLimb has set.
 */
using System;
using UnityEngine;

public class AvatarZombie01Controller : AvatarZombieController
{
    /// <summary>
    /// Set once by CrippleLimb for a leg hit and never reset here, so the leg-damage trigger fires
    /// at most once per instance.
    /// </summary>
    bool bIsLimbCripple;
    /// <summary>
    /// Set once by TurnIntoCrawler; it gates the hit-animation cooldown in StartAnimationHit and
    /// the timeout in LateUpdate.
    /// </summary>
    bool bWasLimbCripple;
    /// <summary>
    /// True from TurnIntoCrawler until layer 2 settles or two seconds pass; while true, layer 2
    /// weight is zero.
    /// </summary>
    bool bFallingFromCrawlState;
    /// <summary>
    /// Time.time when the avatar became a crawler, used for the two-second windows.
    /// </summary>
    float _timeRemoved;
    bool bIsHeadRemoved;
    /// <summary>
    /// Each removed flag makes RemoveLimb act only once per part, so gore is not spawned twice.
    /// </summary>
    bool _isLeftUpperArmRemoved;
    bool _isLeftLowerArmRemoved;
    bool _isRightUpperArmRemoved;
    bool _isRightLowerArmRemoved;
    bool _isLeftUpperLegRemoved;
    bool _isLeftLowerLegRemoved;
    bool _isRightUpperLegRemoved;
    bool _isRightLowerLegRemoved;
    Transform neck;
    Transform leftUpperArm;
    Transform leftLowerArm;
    Transform rightLowerArm;
    Transform rightUpperArm;
    Transform leftUpperLeg;
    Transform leftLowerLeg;
    Transform rightLowerLeg;
    Transform rightUpperLeg;
    /// <summary>
    /// Gore anchors may be null, in which case InstantiateGore spawns nothing for that part.
    /// </summary>
    Transform head_Gore;
    Transform leftUpperArm_Gore;
    Transform leftLowerArm_Gore;
    Transform rightUpperArm_Gore;
    Transform rightLowerArm_Gore;
    Transform leftUpperLeg_Gore;
    Transform leftLowerLeg_Gore;
    Transform rightLowerLeg_Gore;
    Transform rightUpperLeg_Gore;

    protected override void assignBodyParts()
    {
        head = bipedTransform.FindInChilds("Head");
        neck = bipedTransform.FindInChilds("Neck");
        rightHand = bipedTransform.FindInChilds(entityLiving.GetRightHandTransformName());
        leftUpperLeg = bipedTransform.FindInChilds("LeftUpLeg");
        leftLowerLeg = bipedTransform.FindInChilds("LeftLeg");
        rightUpperLeg = bipedTransform.FindInChilds("RightUpLeg");
        rightLowerLeg = bipedTransform.FindInChilds("RightLeg");
        leftUpperArm = bipedTransform.FindInChilds("LeftArm");
        leftLowerArm = bipedTransform.FindInChilds("LeftForeArm");
        rightUpperArm = bipedTransform.FindInChilds("RightArm");
        rightLowerArm = bipedTransform.FindInChilds("RightForeArm");
        // Gore anchors are found by tag, while the bones above are found by name.
        head_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_HeadGore");
        leftUpperArm_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_LeftUpperArmGore");
        leftLowerArm_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_LeftLowerArmGore");
        rightUpperArm_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_RightUpperArmGore");
        rightLowerArm_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_RightLowerArmGore");
        leftUpperLeg_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_LeftUpperLegGore");
        leftLowerLeg_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_LeftLowerLegGore");
        rightUpperLeg_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_RightUpperLegGore");
        rightLowerLeg_Gore = GameUtils.FindTagInChilds(bipedTransform, "L_RightLowerLegGore");
    }

    /// <summary>
    /// Left empty, so this avatar applies no spine rotation.
    /// </summary>
    protected override void updateSpineRotation()
    {
    }

    protected override bool isAllowLookPosition()
    {
        // Look-at positioning is never allowed for this avatar.
        return false;
    }

    protected override void setLayerWeights()
    {
        // Only TurnIntoCrawler sets the flag true; here it can only stay true or drop. It stays
        // true while layer 2 is transitioning or playing a state whose hash is non-zero. Once it
        // drops it stays false.
        bFallingFromCrawlState = (bFallingFromCrawlState) ? (anim.IsInTransition(2) || currentFullBodyOverlayLayer.fullPathHash != 0) : false;
        anim.SetLayerWeight(1, 1f);
        // Layer 2 is zeroed while falling into the crawl or while any stun is active, and set to
        // full weight otherwise.
        anim.SetLayerWeight(2, (bFallingFromCrawlState || entityLiving.bodyDamage.CurrentStun != EnumEntityStunType.None) ? 0 : 1);
        anim.SetLayerWeight(3, 1f);
    }

    protected override void updateLayerStateInfo()
    {
        // Layer indices 0 to 3 match the weights set in setLayerWeights.
        currentBaseState = anim.GetCurrentAnimatorStateInfo(0);
        currentOverrideLayer = anim.GetCurrentAnimatorStateInfo(1);
        currentFullBodyOverlayLayer = anim.GetCurrentAnimatorStateInfo(2);
        currentAdditiveLayer = anim.GetCurrentAnimatorStateInfo(3);
    }

    public override void StartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random)
    {
        // Hits within two seconds of becoming a crawler play no animation. For example, with a
        // crawl start at t=10, a hit at 11.5 is skipped and a hit at 12.1 plays. Lower-limb hits
        // are mapped to their upper limb first.
        if (!bWasLimbCripple || Time.time - _timeRemoved > 2f)
        {
            InternalStartAnimationHit(_bodyPart.LowerToUpperLimb(), _dir, _hitDamage, _criticalHit, _movementState, random);
        }
        // Set even when the hit animation was skipped.
        bBlockLookPosition = true;
    }

    /// <summary>
    /// An arm counts as gone if either its upper or lower segment was removed.
    /// </summary>
    bool zombieRightArmRemoved
    {
        get
        {
            return _isRightUpperArmRemoved || _isRightLowerArmRemoved;
        }
    }

    bool zombieLeftArmRemoved
    {
        get
        {
            return _isLeftUpperArmRemoved || _isLeftLowerArmRemoved;
        }
    }

    public override void StartAnimationAttack()
    {
        if (bipedTransform.gameObject.activeInHierarchy)
        {
            // These attack bookkeeping fields are shared with the base class and reset on every
            // attack.
            idleTime = 0f;
            weaponFireTicks = 3;
            timeAttackAnimationPlaying = 0.3f;
            // With the right arm gone and the left intact the value is 1. With the left gone and
            // the right intact it is 2. With both gone it is 3.
            if (zombieRightArmRemoved || zombieLeftArmRemoved)
            {
                if (!zombieLeftArmRemoved)
                    anim.SetInteger("ZombieAttack", 1);
                else if (!zombieRightArmRemoved)
                    anim.SetInteger("ZombieAttack", 2);
                else
                    anim.SetInteger("ZombieAttack", 3);
            }
            else
            {
                // The integer Random.Range excludes its upper bound, so this picks 1 or 2.
                anim.SetInteger("ZombieAttack", UnityEngine.Random.Range(1, 3));
            }
        }
    }

    protected override void LateUpdate()
    {
        base.LateUpdate();
        if (bWasLimbCripple)
        {
            // This timeout clears the falling flag even if layer 2 is still mid-transition, which
            // restores its weight.
            if (Time.time - _timeRemoved > 2f)
            {
                bFallingFromCrawlState = false;
            }
        }
    }

    /// <summary>
    /// Loads the prefab from Resources, parents it at the anchor with zero local offset and
    /// rotation, and passes the restore flag on if the prefab has a GorePrefab.
    /// </summary>
    void InstantiateGore(Transform tgTransform, string resourceGorePath, bool isRestoringState)
    {
        if (tgTransform != null)
        {
            GameObject goreResource = Resources.Load(resourceGorePath) as GameObject;
            GameObject gore = UnityEngine.Object.Instantiate(goreResource, Vector3.zero, Quaternion.identity) as GameObject;
            gore.transform.parent = tgTransform;
            gore.transform.localPosition = Vector3.zero;
            gore.transform.localRotation = Quaternion.identity;
            // Copies the anchor's local scale so the gore matches the anchor's sizing.
            gore.transform.localScale = tgTransform.localScale;
            GorePrefab component = gore.GetComponent<GorePrefab>();
            if (component != null)
            {
                component.restoreState = isRestoringState;
            }
        }
    }

    /// <summary>
    /// Part values without a case are ignored. Zeroing a bone's scale also hides every child bone,
    /// so removing an upper arm or leg hides its lower segment too.
    /// </summary>
    public override void RemoveLimb(EnumBodyPartHit _bodyPart, bool restoreState)
    {
        switch (_bodyPart)
        {
            case EnumBodyPartHit.Head:
                {
                    if (!bIsHeadRemoved)
                    {
                        bIsHeadRemoved = true;
                        // The neck is scaled rather than the head, so the head collapses with its
                        // parent bone.
                        neck.localScale = Vector3.zero;
                        InstantiateGore(head_Gore, "Prefabs/HeadGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.LeftUpperLeg:
                {
                    if (!_isLeftUpperLegRemoved)
                    {
                        _isLeftUpperLegRemoved = true;
                        leftUpperLeg.localScale = Vector3.zero;
                        InstantiateGore(leftUpperLeg_Gore, "Prefabs/UpperLegGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.LeftLowerLeg:
                {
                    if (!_isLeftLowerLegRemoved)
                    {
                        _isLeftLowerLegRemoved = true;
                        leftLowerLeg.localScale = Vector3.zero;
                        InstantiateGore(leftLowerLeg_Gore, "Prefabs/LowerLegGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.RightUpperLeg:
                {
                    if (!_isRightUpperLegRemoved)
                    {
                        _isRightUpperLegRemoved = true;
                        rightUpperLeg.localScale = Vector3.zero;
                        InstantiateGore(rightUpperLeg_Gore, "Prefabs/UpperLegGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.RightLowerLeg:
                {
                    if (!_isRightLowerLegRemoved)
                    {
                        _isRightLowerLegRemoved = true;
                        rightLowerLeg.localScale = Vector3.zero;
                        InstantiateGore(rightLowerLeg_Gore, "Prefabs/LowerLegGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.LeftUpperArm:
                {
                    if (!_isLeftUpperArmRemoved)
                    {
                        _isLeftUpperArmRemoved = true;
                        leftUpperArm.localScale = Vector3.zero;
                        InstantiateGore(leftUpperArm_Gore, "Prefabs/UpperArmGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.LeftLowerArm:
                {
                    if (!_isLeftLowerArmRemoved)
                    {
                        _isLeftLowerArmRemoved = true;
                        leftLowerArm.localScale = Vector3.zero;
                        InstantiateGore(leftLowerArm_Gore, "Prefabs/LowerArmGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.RightUpperArm:
                {
                    if (!_isRightUpperArmRemoved)
                    {
                        _isRightUpperArmRemoved = true;
                        rightUpperArm.localScale = Vector3.zero;
                        InstantiateGore(rightUpperArm_Gore, "Prefabs/UpperArmGore", restoreState);
                    }
                    break;
                }
            case EnumBodyPartHit.RightLowerArm:
                {
                    if (!_isRightLowerArmRemoved)
                    {
                        _isRightLowerArmRemoved = true;
                        rightLowerArm.localScale = Vector3.zero;
                        InstantiateGore(rightLowerArm_Gore, "Prefabs/LowerArmGore", restoreState);
                    }
                    break;
                }
        }
    }

    public override void TurnIntoCrawler(bool restoreState)
    {
        // Runs at most once, and not at all if the entity already reports walk type 4.
        if (!bWasLimbCripple && entityLiving.GetWalkType() != 4)
        {
            bWasLimbCripple = true;
            anim.SetInteger("WalkType", 4);
            anim.SetTrigger("CrippleDamageTrigger");
            // Clears the hit parameters so a pending hit reaction does not override the crawl
            // transition.
            anim.SetInteger("HitBodyPart", 0);
            anim.SetBool("isCritical", false);
            bBlockLookPosition = false;
            // Starts the two-second window used by StartAnimationHit and LateUpdate.
            _timeRemoved = Time.time;
            bFallingFromCrawlState = true;
        }
    }

    public override void CrippleLimb(EnumBodyPartHit _bodyPart, bool restoreState)
    {
        if (_bodyPart.IsLeg())
        {
            // Leg damage sets walk type 5 only if the avatar is not already leg-damaged (5) or
            // crawling (4), so a crawler never drops back to 5.
            if (!bIsLimbCripple && entityLiving.GetWalkType() != 5 && entityLiving.GetWalkType() != 4)
            {
                bIsLimbCripple = true;
                anim.SetInteger("WalkType", 5);
                anim.SetTrigger("LegDamageTrigger");
            }
        }
    }

    /// <summary>
    /// Begin a stunned state.
    /// </summary>
    public override void BeginStun(EnumEntityStunType stun, EnumBodyPartHit _bodyPart, bool _criticalHit, float random)
    {
        // All stun parameters are written before the trigger so the transition reads the new
        // values.
        anim.SetInteger("HitBodyPart", (int)_bodyPart);
        anim.SetBool("isCritical", _criticalHit);
        anim.SetFloat("HitRandomValue", random);
        anim.SetInteger("StunType", (int)stun);
        anim.SetTrigger("BeginStunTrigger");
    }

    /// <summary>
    /// End a stunned state.
    /// </summary>
    public override void EndStun()
    {
        // Resets the parameters BeginStun wrote before firing the end trigger.
        anim.SetInteger("HitBodyPart", 0);
        anim.SetBool("isCritical", false);
        anim.SetInteger("StunType", 0);
        anim.SetTrigger("EndStunTrigger");
    }

}
