/*
 * Turns a verb and its words into calls on a scene object's avatar controller, living entity or
 * vehicle parts, and turns some components into one line of text for the scene printout. Run
 * fetches all three components first and reads the first word as a sub-verb. It returns false for
 * a verb it does not know, so the caller can report it. Part and Num parse body-part names and
 * numbers from the words. Describe covers animators, avatars, lights, vehicles and transforms, and
 * F keeps every float short.
 */
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The commands that stand in for what the missing entity logic and the player's input ask of
/// the zombies and the vehicle, and how the host shows them.
/// </summary>
public static class ActorCommands
{
	/// <summary>Runs one command on the object's avatar or vehicle; false if the verb is not one of these.</summary>
	public static bool Run(string verb, GameObject target, string[] args)
	{
		AvatarBipedController avatar = target.GetComponent<AvatarBipedController>();
		EntityAlive entity = target.GetComponent<EntityAlive>();
		// The ?. leaves vehicle null when the object has no EntityVehicle; each case below uses
		// only the components it needs.
		Vehicle vehicle = target.GetComponent<EntityVehicle>()?.vehicle;
		// arg is the first word after the object path, or empty: "attack Zombie special" gives
		// "special".
		string arg = args.Length > 0 ? args[0] : "";
		switch (verb)
		{
			// Any other word after attack, including none, plays the plain attack.
			case "attack":
				switch (arg)
				{
					case "special": avatar.StartAnimationSpecialAttack(); break;
					case "special2": avatar.StartAnimationSpecialAttack2(); break;
					case "rage": avatar.StartAnimationRaging(); break;
					default: avatar.StartAnimationAttack(); break;
				}
				return true;
			case "hit":
				// A second word "critical" marks the hit as critical; a fresh random value goes
				// with every hit.
				avatar.StartAnimationHit(Part(arg), 0, 10, args.Length > 1 && args[1] == "critical", 0, UnityEngine.Random.value);
				return true;
			case "look":
				// Missing coordinates read as 0 through Num, so "look Zombie 1 2" looks at (1, 2,
				// 0).
				avatar.SetLookPosition(new Vector3(Num(args, 0), Num(args, 1), Num(args, 2)));
				return true;
			case "limb":
				// With the second word "cripple" the limb is only crippled; otherwise it is
				// removed, and losing a leg also turns the avatar into a crawler.
				if (args.Length > 1 && args[1] == "cripple")
				{
					avatar.CrippleLimb(Part(arg), false);
				}
				else
				{
					avatar.RemoveLimb(Part(arg), false);
					if (Part(arg).IsLeg())
					{
						avatar.TurnIntoCrawler(false);
					}
				}
				Animator anim = target.GetComponentInChildren<Animator>();
				// The entity's walk type follows the animator's WalkType parameter when the
				// animator has one, and stays unchanged otherwise.
				entity.walkType = anim.Values.ContainsKey("WalkType") ? anim.GetInteger("WalkType") : entity.walkType;
				return true;
			case "stun":
				// "end" clears the stun. Any other word must name an EnumEntityStunType, in any
				// case, and the body part defaults to None.
				if (arg == "end")
				{
					entity.bodyDamage.CurrentStun = EnumEntityStunType.None;
					avatar.EndStun();
				}
				else
				{
					entity.bodyDamage.CurrentStun = (EnumEntityStunType)Enum.Parse(typeof(EnumEntityStunType), arg, true);
					avatar.BeginStun(entity.bodyDamage.CurrentStun, Part(args.Length > 1 ? args[1] : "None"), false, UnityEngine.Random.value);
				}
				return true;
			case "model":
				// The second word "fp" asks for the first-person view of the model.
				avatar.SwitchModelAndView(arg, args.Length > 1 && args[1] == "fp", true);
				return true;
			case "honk":
				vehicle.FindPart<VPHorn>().HandleEvent(VPHorn.Action.Honk);
				return true;
			case "headlight":
				VPHeadlight light = vehicle.FindPart<VPHeadlight>();
				switch (arg)
				{
					// The three power words send battery events to the light, and "break" uses up
					// the headlight's part item. Any other word is parsed as a VPHeadlight.Event
					// name.
					case "removed": light.HandleEvent(light, VPBattery.Event.PowerRemoved); break;
					case "charged": light.HandleEvent(light, VPBattery.Event.PowerCharged); break;
					case "depleted": light.HandleEvent(light, VPBattery.Event.PowerDepleted); break;
					case "break":
						// The item is looked up by the light's parent part tag, the key under
						// which the vehicle's part items are stored.
						ItemValue item = vehicle.GetPartItemValueByTag(light.GetParentPartTag());
						item.UseTimes = item.MaxUseTimes;
						break;
					default: light.HandleEvent((VPHeadlight.Event)Enum.Parse(typeof(VPHeadlight.Event), arg, true)); break;
				}
				return true;
		}
		// The caller prints "unknown command" on false.
		return false;
	}

	private static EnumBodyPartHit Part(string name)
	{
		// Case-insensitive, so "leftlowerleg" works; an unknown name makes Enum.Parse throw.
		return (EnumBodyPartHit)Enum.Parse(typeof(EnumBodyPartHit), name, true);
	}

	private static float Num(string[] args, int i)
	{
		// A missing index reads as 0. The invariant culture keeps "0.5" meaning one half under any
		// system locale.
		return args.Length > i ? float.Parse(args[i], CultureInfo.InvariantCulture) : 0f;
	}

	/// <summary>What the host shows of an animator, an avatar, a light, a vehicle, or a bone scaled away; null for others.</summary>
	public static string Describe(Component c)
	{
		StringBuilder sb = new StringBuilder();
		switch (c)
		{
			case Animator a:
				sb.Append("[Animator]");
				for (int i = 0; i < a.layerCount; i++)
				{
					// Each layer is printed with its current state name, or "-" when there is
					// none, and its weight.
					sb.Append(" L").Append(i).Append(' ').Append(a.GetCurrentStateName(i) ?? "-").Append(" w").Append(F(a.GetLayerWeight(i)));
				}
				foreach (var p in a.Values)
				{
					// Float parameters go through F, and every other value is appended as it
					// stands.
					sb.Append(' ').Append(p.Key).Append('=').Append(p.Value is float f ? F(f) : p.Value);
				}
				return sb.Append(" lookAt ").Append(F(a.lookAtWeight)).Append(' ').Append(a.lookAtPosition).ToString();
			case AvatarBipedController b:
				// The name is the concrete controller's type, so each zombie kind shows as itself.
				sb.Append('[').Append(b.GetType().Name).Append(']');
				if (b.IsAnimationAttackPlaying()) sb.Append(" attack-playing");
				if (b.IsAnimationSpecialAttackPlaying()) sb.Append(" special-playing");
				if (b.IsAnimationSpecialAttack2Playing()) sb.Append(" special2-playing");
				if (b.IsAnimationRagingPlaying()) sb.Append(" rage-playing");
				if (b.IsAnimationHitRunning()) sb.Append(" hit-running");
				return sb.ToString();
			case Light l:
				return "[Light] intensity " + F(l.intensity);
			case EntityVehicle v:
				return "[EntityVehicle] battery " + F(v.vehicle.FindPart<VPBattery>().charge);
			case Transform t:
				// A transform is reported only when it is scaled to nothing, which is how a
				// removed limb shows; otherwise null, so it adds nothing to the line.
				return t.localScale == Vector3.zero ? "scale 0" : null;
		}
		return null;
	}

	private static string F(float f)
	{
		// Shows at most three decimals and drops trailing zeros: 0.5f prints "0.5", 1f prints "1"
		// and 0.12345f prints "0.123".
		return f.ToString("0.###", CultureInfo.InvariantCulture);
	}
}
