/*
 * Checks the zombie avatar controller by calling its animation, limb, stun and view methods, then
 * reading the Animator's parameters, layer states, look-at values and the model's bones frame by
 * frame. Each test gets its zombie from the Zombie helper, which rebuilds the whole scene, so no
 * state carries over between tests or between two calls inside one test. Timing is counted in
 * EngineLoop frames, so an assertion that follows a call directly sees the parameters the call
 * set, while one after a frame sees what the Animator made of them.
 */
using UnityEngine;
using Xunit;

public class AvatarTests : EngineTest
{
	/// <summary>
	/// Resets the loop and rebuilds the scene, then runs one frame before the lookup, so a second
	/// call inside a test swaps in a fresh zombie and drops the limbs removed on the first one. The
	/// Animator is searched in children because it sits on the model below the root object that
	/// holds the controller.
	/// </summary>
	private static AvatarBipedController Zombie(string name, out Animator anim)
	{
		EngineLoop.Reset();
		Scene.Build();
		EngineLoop.Frame();
		GameObject go = Scene.Find(name);
		anim = go.GetComponentInChildren<Animator>();
		return go.GetComponent<AvatarBipedController>();
	}

	[Fact]
	public void ActionsSetTheirParametersReportPlayingAndResetOnceTheirStatePlays()
	{
		AvatarBipedController z = Zombie("Zombie", out Animator anim);
		z.StartAnimationAttack();
		// With both arms present the pick is 1 or 2; AttacksPickByTheArmsLeft shows how removed
		// arms narrow it.
		Assert.InRange(anim.GetInteger("ZombieAttack"), 1, 2);
		// One frame is enough for layer 1 to start the attack state, and by then the parameter is
		// back at 0.
		EngineLoop.Frame();
		Assert.StartsWith("OverrideLayer.ZombieAttack0", anim.GetCurrentStateName(1));
		Assert.Equal(0, anim.GetInteger("ZombieAttack"));
		Assert.True(z.IsAnimationAttackPlaying());

		z.StartAnimationSpecialAttack();
		z.StartAnimationSpecialAttack2();
		z.StartAnimationRaging();
		// After two frames the three bools are still set; the third frame both clears them and
		// reports all three states as playing.
		EngineLoop.Frames(2);
		Assert.True(anim.GetBool("SpecialAttack") && anim.GetBool("SpecialAttack2") && anim.GetBool("Rage"));
		EngineLoop.Frame();
		Assert.False(anim.GetBool("SpecialAttack") || anim.GetBool("SpecialAttack2") || anim.GetBool("Rage"));
		Assert.True(z.IsAnimationSpecialAttackPlaying() && z.IsAnimationSpecialAttack2Playing() && z.IsAnimationRagingPlaying());
		// Sixteen more frames, nineteen in all, are enough for all three states to end.
		EngineLoop.Frames(16);
		Assert.False(z.IsAnimationSpecialAttackPlaying() || z.IsAnimationSpecialAttack2Playing() || z.IsAnimationRagingPlaying());

		EngineLoop.Frames(30);
		// The hit's part and its critical flag show on the Animator straight away and are cleared
		// once a frame has run the hit state.
		z.StartAnimationHit(EnumBodyPartHit.Head, 1, 10, true, 0, 0.5f);
		Assert.Equal((int)EnumBodyPartHit.Head, anim.GetInteger("HitBodyPart"));
		Assert.True(anim.GetBool("isCritical"));
		EngineLoop.Frame();
		Assert.True(z.IsAnimationHitRunning());
		Assert.Equal(0, anim.GetInteger("HitBodyPart"));
		Assert.False(anim.GetBool("isCritical"));
	}

	[Fact]
	public void LookAtWeightEasesTowardTheTargetAndReachesTheAnimatorInTheIKPass()
	{
		AvatarBipedController z = Zombie("Zombie", out Animator anim);
		z.SetLookPosition(new Vector3(1f, 2f, 3f));
		EngineLoop.Frames(2);
		// The weight is sampled after two frames and again after sixty more, which shows a gradual
		// rise that has not reached 1 after 62 frames.
		float early = anim.lookAtWeight;
		EngineLoop.Frames(60);
		Assert.InRange(early, 0.01f, 0.05f);
		Assert.InRange(anim.lookAtWeight, 0.6f, 0.7f);
		Assert.Equal(new Vector3(1f, 2f, 3f), anim.lookAtPosition);

		z.StartAnimationAttack();
		EngineLoop.Frame();
		// The hit comes one frame after the attack; two frames later the weight is 0, and ninety
		// frames after that it has climbed back to between 0.4 and 0.7.
		z.StartAnimationHit(EnumBodyPartHit.Head, 0, 10, false, 0, 0f);
		EngineLoop.Frames(2);
		Assert.Equal(0f, anim.lookAtWeight);
		EngineLoop.Frames(90);
		float resumed = anim.lookAtWeight;
		Assert.InRange(resumed, 0.4f, 0.7f);
		// Vector3.zero acts as no target here: within sixty frames the weight falls to at most
		// half of the resumed value.
		z.SetLookPosition(Vector3.zero);
		EngineLoop.Frames(60);
		Assert.InRange(anim.lookAtWeight, 0.1f, resumed * 0.5f);
	}

	[Fact]
	public void RemovingEachLimbScalesItsBoneOnceAndPlacesItsGore()
	{
		AvatarBipedController z = Zombie("Zombie01", out Animator anim);
		Transform model = Scene.Find("Zombie01/Graphics/Model/zombie01").transform;
		(EnumBodyPartHit part, string bone, string anchor)[] limbs =
		{
			(EnumBodyPartHit.Head, "Neck", "HeadGore"),
			(EnumBodyPartHit.LeftUpperArm, "LeftArm", "LeftUpperArmGore"),
			(EnumBodyPartHit.LeftLowerArm, "LeftForeArm", "LeftLowerArmGore"),
			(EnumBodyPartHit.RightUpperArm, "RightArm", "RightUpperArmGore"),
			(EnumBodyPartHit.RightLowerArm, "RightForeArm", "RightLowerArmGore"),
			(EnumBodyPartHit.LeftUpperLeg, "LeftUpLeg", "LeftUpperLegGore"),
			(EnumBodyPartHit.LeftLowerLeg, "LeftLeg", "LeftLowerLegGore"),
			(EnumBodyPartHit.RightUpperLeg, "RightUpLeg", "RightUpperLegGore"),
			(EnumBodyPartHit.RightLowerLeg, "RightLeg", "RightLowerLegGore"),
		};
		foreach ((EnumBodyPartHit part, string bone, string anchor) in limbs)
		{
			// Each limb is removed twice so that the single gore child asserted below shows that
			// the second call added no second clone.
			z.RemoveLimb(part, false);
			z.RemoveLimb(part, false);
			Assert.Equal(Vector3.zero, model.FindInChilds(bone).localScale);
			Transform gore = model.FindInChilds(anchor);
			Assert.Equal(1, gore.childCount);
			Assert.EndsWith("Gore(Clone)", gore.GetChild(0).name);
			Assert.Equal(Vector3.zero, gore.GetChild(0).localPosition);
		}
		// Removing the head scales Neck, not Head, so Head keeps its unit scale.
		Assert.Equal(Vector3.one, model.FindInChilds("Head").localScale);
	}

	[Fact]
	public void CripplingLimpsAndCrawlingFollowsOnceWithTheirTriggers()
	{
		AvatarBipedController z = Zombie("Zombie01", out Animator anim);
		z.CrippleLimb(EnumBodyPartHit.LeftUpperArm, false);
		// An arm cripple writes no WalkType at all, so the key is still absent from the Animator's
		// values.
		Assert.False(anim.Values.ContainsKey("WalkType"));
		z.CrippleLimb(EnumBodyPartHit.RightLowerLeg, false);
		Assert.Equal(5, anim.GetInteger("WalkType"));
		Assert.True(anim.GetBool("LegDamageTrigger"));

		// The hit sets HitBodyPart first, so the 0 asserted after TurnIntoCrawler shows that
		// crawling clears it.
		z.StartAnimationHit(EnumBodyPartHit.Head, 0, 10, true, 0, 0f);
		z.TurnIntoCrawler(false);
		Assert.Equal(4, anim.GetInteger("WalkType"));
		Assert.True(anim.GetBool("CrippleDamageTrigger"));
		Assert.Equal(0, anim.GetInteger("HitBodyPart"));
		// WalkType is reset by hand so that a second crawl or a later leg cripple would show up as
		// a change; it stays 0, so each takes effect only once.
		anim.SetInteger("WalkType", 0);
		z.TurnIntoCrawler(false);
		z.CrippleLimb(EnumBodyPartHit.LeftUpperLeg, false);
		Assert.Equal(0, anim.GetInteger("WalkType"));

		// Straight after crippling, this hit leaves HitBodyPart at 0; after 121 frames the same
		// hit reports LeftUpperArm rather than the LeftLowerArm that was struck.
		z.StartAnimationHit(EnumBodyPartHit.LeftLowerArm, 0, 10, false, 0, 0f);
		Assert.Equal(0, anim.GetInteger("HitBodyPart"));
		EngineLoop.Frames(121);
		z.StartAnimationHit(EnumBodyPartHit.LeftLowerArm, 0, 10, false, 0, 0f);
		Assert.Equal((int)EnumBodyPartHit.LeftUpperArm, anim.GetInteger("HitBodyPart"));
	}

	[Fact]
	public void AttacksPickByTheArmsLeft()
	{
		AvatarBipedController z = Zombie("Zombie01", out Animator anim);
		// Worked picks: without the right arm the attack is 1, without both arms it is 3, and on a
		// fresh zombie without the left arm it is 2.
		z.RemoveLimb(EnumBodyPartHit.RightLowerArm, false);
		z.StartAnimationAttack();
		Assert.Equal(1, anim.GetInteger("ZombieAttack"));
		z.RemoveLimb(EnumBodyPartHit.LeftUpperArm, false);
		z.StartAnimationAttack();
		Assert.Equal(3, anim.GetInteger("ZombieAttack"));

		z = Zombie("Zombie01", out anim);
		z.RemoveLimb(EnumBodyPartHit.LeftLowerArm, false);
		z.StartAnimationAttack();
		Assert.Equal(2, anim.GetInteger("ZombieAttack"));
	}

	[Fact]
	public void StunBeginsAndEndsWithItsParametersAndMutesTheOverlayLayer()
	{
		AvatarBipedController z = Zombie("Zombie01", out Animator anim);
		EntityAlive e = z.GetComponent<EntityAlive>();
		// The body's stun state is set to match before BeginStun and again before EndStun, so the
		// frame after each call runs with the matching value.
		e.bodyDamage.CurrentStun = EnumEntityStunType.Prone;
		z.BeginStun(EnumEntityStunType.Prone, EnumBodyPartHit.LeftUpperLeg, true, 0.25f);
		Assert.Equal((int)EnumBodyPartHit.LeftUpperLeg, anim.GetInteger("HitBodyPart"));
		Assert.True(anim.GetBool("isCritical") && anim.GetBool("BeginStunTrigger"));
		Assert.Equal((0.25f, (int)EnumEntityStunType.Prone), (anim.GetFloat("HitRandomValue"), anim.GetInteger("StunType")));
		EngineLoop.Frame();
		// Layer 2 weighs 0 while stunned and returns to 1 the frame after EndStun.
		Assert.Equal(0f, anim.GetLayerWeight(2));

		e.bodyDamage.CurrentStun = EnumEntityStunType.None;
		z.EndStun();
		EngineLoop.Frame();
		Assert.Equal((0, false, 0), (anim.GetInteger("HitBodyPart"), anim.GetBool("isCritical"), anim.GetInteger("StunType")));
		Assert.True(anim.GetBool("EndStunTrigger"));
		Assert.Equal(1f, anim.GetLayerWeight(2));
	}

	[Fact]
	public void SwitchingTheUmaZombieToFirstPersonSetsItsAnimatorRootMotionAndHeldItem()
	{
		AvatarBipedController z = Zombie("ZombieUMA", out Animator anim);
		Transform fp = Scene.Find("ZombieUMA/Graphics/Model/zombieUMA_FP").transform;
		// In first person the UMA zombie reports female, walk type 0, alive and not dead, and its
		// first-person model gains the root-motion component.
		z.SwitchModelAndView("zombieUMA", true, false);
		Assert.Equal((false, 0, false, true, true), (anim.GetBool("IsMale"), anim.GetInteger("WalkType"), anim.GetBool("IsDead"), anim.GetBool("IsFPV"), anim.GetBool("IsAlive")));
		Assert.NotNull(fp.GetComponent<AvatarRootMotion>());
		Transform item = fp.Find("Gunjoint/Item");
		Assert.Same(fp.Find("Gunjoint"), z.GetRightHandTransform());
		Assert.Equal(new Vector3(0.05f, 0.02f, 0f), item.localPosition);
		// The angle is compared to three decimal places because it is read back as Euler angles
		// from a quaternion.
		Assert.Equal(90f, item.localEulerAngles.y, 3);

		// A fat model with a body child is made at runtime, and switching to it by name gives that
		// model the root-motion component too.
		Scene.Make("ZombieUMA/Graphics/Model/fat/body");
		z.SwitchModelAndView("fat", true, true);
		Assert.NotNull(Scene.Find("ZombieUMA/Graphics/Model/fat").GetComponent<AvatarRootMotion>());
	}

	[Fact]
	public void TheDogsModelIsTheFirstChildOfItsModelParent()
	{
		Zombie("ZombieDog", out Animator anim);
		// A second model child added after the build does not change the answer, which stays the
		// first child, the one holding the Animator.
		Scene.Make("ZombieDog/Graphics/Model/other");
		Assert.Same(anim.transform, Scene.Find("ZombieDog").GetComponent<EModelZombieDog>().GetModelTransform());
	}
}
