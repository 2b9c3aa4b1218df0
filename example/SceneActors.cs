using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>The scene's zombies and vehicle: their object trees, tags and what the game's data gives them.</summary>
public static partial class Scene
{
	private static readonly string[] Bones =
	{
		"Hips/Spine/Neck/Head", "Hips/Spine/LeftArm/LeftForeArm", "Hips/Spine/RightArm/RightForeArm/RightHand",
		"Hips/LeftUpLeg/LeftLeg", "Hips/RightUpLeg/RightLeg",
	};

	/// <summary>Gore anchors, each tagged "L_" + its name, beside the bone that goes.</summary>
	private static readonly string[] GoreAnchors =
	{
		"Hips/Spine/HeadGore", "Hips/Spine/LeftUpperArmGore", "Hips/Spine/LeftArm/LeftLowerArmGore",
		"Hips/Spine/RightUpperArmGore", "Hips/Spine/RightArm/RightLowerArmGore", "Hips/LeftUpperLegGore",
		"Hips/LeftUpLeg/LeftLowerLegGore", "Hips/RightUpperLegGore", "Hips/RightUpLeg/RightLowerLegGore",
	};

	/// <summary>Objects tagged for the scripts that look them up by tag: a zombie's gore anchors.</summary>
	public static readonly List<(string path, string tag)> Tags = Array.ConvertAll(GoreAnchors,
		a => ("Zombie01/Graphics/Model/zombie01/" + a, "L_" + a.Substring(a.LastIndexOf('/') + 1))).ToList();

	/// <summary>The zombies (each model with its bones under Graphics/Model) and a vehicle with its light.</summary>
	private static IEnumerable<(string path, Type[] components)> Actors()
	{
		Type[] animated = { typeof(Animator), typeof(OnAnimatorIKForwardCall) };
		foreach (string model in new[] { "Zombie/Graphics/Model/zombie", "Zombie01/Graphics/Model/zombie01" })
		{
			yield return (model, animated);
			foreach (string bone in Bones)
			{
				yield return (model + "/" + bone, new Type[0]);
			}
		}
		yield return ("Zombie", new[] { typeof(EntityAlive), typeof(AvatarZombieController) });
		yield return ("Zombie01", new[] { typeof(EntityAlive), typeof(AvatarZombie01Controller) });
		yield return ("ZombieUMA/Graphics/Model", new[] { typeof(Animator) });
		yield return ("ZombieUMA/Graphics/Model/zombieUMA/body", new Type[0]);
		yield return ("ZombieUMA/Graphics/Model/zombieUMA/Hips/Spine/RightArm/Gunjoint", new Type[0]);
		yield return ("ZombieUMA/Graphics/Model/zombieUMA_FP/body", new Type[0]);
		yield return ("ZombieUMA/Graphics/Model/zombieUMA_FP/Gunjoint", new Type[0]);
		yield return ("ZombieUMA/Item", new Type[0]);
		yield return ("ZombieUMA", new[] { typeof(EntityAlive), typeof(AvatarZombieUMAController) });
		yield return ("ZombieDog/Graphics/Model/zombieDog", animated);
		yield return ("ZombieDog", new[] { typeof(EntityAlive), typeof(EModelZombieDog), typeof(AvatarZombieDogController) });
		yield return ("Vehicle/Headlight", new[] { typeof(Light) });
		yield return ("Vehicle", new[] { typeof(EntityVehicle) });
	}

	/// <summary>What the game's data gives the actors: the zombies' animator controller, the UMA zombie's held item, the vehicle's parts and items.</summary>
	private static void SetUpActors()
	{
		RuntimeAnimatorController zombie = new RuntimeAnimatorController()
			.AddState(1, "OverrideLayer.ZombieAttack01", 0.5f, a => a.GetInteger("ZombieAttack") == 1)
			.AddState(1, "OverrideLayer.ZombieAttack02", 0.5f, a => a.GetInteger("ZombieAttack") == 2)
			.AddState(1, "OverrideLayer.ZombieBite", 0.5f, a => a.GetInteger("ZombieAttack") == 3)
			.AddState(1, "OverrideLayer.ZombieHitFront", 0.4f, a => a.GetInteger("HitBodyPart") != 0);
		foreach (string name in new[] { "Zombie", "Zombie01", "ZombieUMA", "ZombieDog" })
		{
			Find(name).GetComponentInChildren<Animator>().runtimeAnimatorController = zombie;
		}
		EntityAlive uma = Find("ZombieUMA").GetComponent<EntityAlive>();
		uma.RootMotion = true;
		uma.inventory.holdingItem = new ItemClass { HoldType = new DataItem<int>(1) };
		AnimationGunjointOffsetData.AnimationGunjointOffset[1] = new AnimationGunjointOffsetData.AnimationGunjointOffsets(new Vector3(0.05f, 0.02f, 0f), new Vector3(0f, 90f, 0f));
		uma.GetComponent<AvatarBipedController>().rightHandItemTransform = Find("ZombieUMA/Item").transform;

		Vehicle vehicle = Find("Vehicle").GetComponent<EntityVehicle>().vehicle;
		vehicle.partItems["headlight"] = new ItemValue { MaxUseTimes = 100, Attributes = { new AttributeLightIntensity { Value = 0.5f } } };
		vehicle.partItems["horn"] = new ItemValue { MaxUseTimes = 100 };
		vehicle.AddPart(new VPHeadlight(), "transform", "Headlight", "parent_part", "headlight");
		vehicle.AddPart(new VPHorn(), "sound_honk", "Vehicles/horn_honk", "parent_part", "horn");
		vehicle.AddPart(new VPBattery());
	}
}
