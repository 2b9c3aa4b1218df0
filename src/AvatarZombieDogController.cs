/*
 * Adapts the zombie avatar controller to a dog model. It recognises a single dog death state and
 * skips the base body-part lookup, spine rotation and look-at handling by overriding them with
 * empty bodies. Hits and firing reset the idle time.
 */
using UnityEngine;
using System.Collections.Generic;

public class AvatarZombieDogController : AvatarZombieController {

    protected override void assignStates() {
        base.assignStates();

        deathStates = new HashSet<int> { 
            Animator.StringToHash("Base Layer.DogDeath01")
        };
    }

    protected override void assignBodyParts() {
    }

    protected override void updateSpineRotation()
    {
    }

    public override void StartAnimationHit(EnumBodyPartHit _bodyPart, int _dir, int _hitDamage, bool _criticalHit, int _movementState, float random) {
        base.StartAnimationHit(_bodyPart, _dir, _hitDamage, _criticalHit, _movementState, random);
        idleTime = 0;
    }

    /// <summary>
    /// Does not call the base, so firing only resets the idle time.
    /// </summary>
    public override void StartAnimationFiring() {
        idleTime = 0;
    }

    public override void SetLookPosition(Vector3 _pos) {
    }
}
