/*
 * Reads the world generator's rules from one XML file into lists and dictionaries that are public
 * and shared through a lazily made single instance. Load fills them in a fixed order: biomes,
 * prefabs, prefab spawn rules, hub layouts, and then the one ruleset with its cell, hub and
 * wilderness rules. Pick and PosSeed turn a world position into a repeatable choice: the same
 * world seed and position always pick the same rule. Missing numeric attributes read as zero, and
 * missing vector attributes read as Vector2.zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using UnityEngine;

namespace RWG
{
	/// <summary>
	/// The world generator's rules, read from Data/Config/rwgmixer.xml when first asked for: the
	/// biomes, prefabs, prefab spawn rules, hub layouts and the rule set.
	/// </summary>
	public class RWGRules
	{
		private static RWGRules instance;

		public Ruleset CurrentRuleset;

		public List<BiomeDefinition> Biomes = new List<BiomeDefinition>();

		public Dictionary<string, Prefab> AllPrefabs = new Dictionary<string, Prefab>();

		public Dictionary<string, PrefabSpawnRule> PrefabSpawnRules = new Dictionary<string, PrefabSpawnRule>();

		public Dictionary<string, HubLayout> HubLayouts = new Dictionary<string, HubLayout>();

		/// <summary>
		/// The first read builds the instance and loads the file, and later reads return that same
		/// object. The instance is stored before Load runs.
		/// </summary>
		public static RWGRules Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new RWGRules();
					instance.Load(Path.Combine(Application.dataPath, "Data", "Config", "rwgmixer.xml"));
				}
				return instance;
			}
		}

		public void Load(string _path)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(_path);
			// Each biome is added first and then reads its own layers from the same element, so
			// Biomes[Biomes.Count - 1] is the biome just added.
			foreach (XmlElement e in doc.SelectNodes("rwgmixer/biomes/biome"))
			{
				Biomes.Add(new BiomeDefinition { m_Id = byte.Parse(e.GetAttribute("id")), m_sBiomeName = e.GetAttribute("name") });
				Biomes[Biomes.Count - 1].ReadLayers(e);
			}
			foreach (XmlElement e in doc.SelectNodes("rwgmixer/prefabs/prefab"))
			{
				// "size" must hold three comma-separated integers, for example "20,10,30".
				int[] size = Ints(e.GetAttribute("size"));
				// Dictionary.Add throws on a duplicate prefab name, so each name may appear only
				// once in the file.
				AllPrefabs.Add(e.GetAttribute("name"), new Prefab(new Vector3i(size[0], size[1], size[2]), e.GetAttribute("type"), Int(e, "rotationToFaceNorth"), List(e, "townships"), List(e, "biomes"), List(e, "disallowedBiomes")));
				// What a decoration prefab lays down: its block, its height offset and an entity spawner.
				Prefab prefab = AllPrefabs[e.GetAttribute("name")];
				prefab.block = Block.GetBlockValue(e.GetAttribute("block"));
				prefab.yOffset = Int(e, "yOffset");
				prefab.StaticSpawnerClass = e.GetAttribute("spawner");
				prefab.StaticSpawnerTrigger = Int(e, "spawnerTrigger");
				// Without "spawnerSize" the size is (0, 0, 0). With it, the attribute must hold
				// three integers.
				prefab.StaticSpawnerSize = e.HasAttribute("spawnerSize") ? new Vector3i(Ints(e.GetAttribute("spawnerSize"))[0], Ints(e.GetAttribute("spawnerSize"))[1], Ints(e.GetAttribute("spawnerSize"))[2]) : new Vector3i(0, 0, 0);
			}
			foreach (XmlElement e in doc.SelectNodes("rwgmixer/prefab_spawn_rules/prefab_spawn_rule"))
			{
				PrefabSpawnRule rule = new PrefabSpawnRule { Name = e.GetAttribute("name"), prefabs = new List<PrefabInfo>() };
				foreach (XmlElement p in e.SelectNodes("prefab"))
				{
					// An entry with a "rule" attribute names another rule instead of a prefab.
					// FilteredList records which of the two Name holds.
					bool filtered = p.HasAttribute("rule");
					rule.prefabs.Add(new PrefabInfo { Name = filtered ? p.GetAttribute("rule") : p.GetAttribute("name"), FilteredList = filtered, Prob = Float(p, "prob"), MinCount = Int(p, "min"), MaxCount = Int(p, "max") });
				}
				PrefabSpawnRules.Add(rule.Name, rule);
			}
			foreach (XmlElement e in doc.SelectNodes("rwgmixer/hub_layouts/hub_layout"))
			{
				// Enum.Parse throws unless "township" exactly matches a TownshipType name.
				// "zoning" below must likewise match a LotType name.
				HubLayout layout = new HubLayout { Name = e.GetAttribute("name"), TownshipType = Enum.Parse<HubCell.TownshipType>(e.GetAttribute("township")), Streets = new List<HubLayout.StreetInfo>(), Lots = new List<HubLayout.LotInfo>() };
				foreach (XmlElement s in e.SelectNodes("street"))
				{
					layout.Streets.Add(new HubLayout.StreetInfo { StartPoint = Vec(s, "start"), EndPoint = Vec(s, "end"), PathRadius = Int(s, "radius"), PathMaterial = new BlockValue((uint)Int(s, "material")) });
				}
				foreach (XmlElement l in e.SelectNodes("lot"))
				{
					layout.Lots.Add(new HubLayout.LotInfo { Position = Vec(l, "position"), Size = Vec(l, "size"), RotationFromNorth = Int(l, "rotation"), PrefabName = l.HasAttribute("prefab") ? l.GetAttribute("prefab") : null, Zoning = Enum.Parse<HubCell.LotType>(l.GetAttribute("zoning")) });
				}
				HubLayouts.Add(layout.Name, layout);
			}
			// The file must hold a ruleset element, because the next line reads it without a null
			// check.
			XmlElement r = (XmlElement)doc.SelectSingleNode("rwgmixer/ruleset");
			CurrentRuleset = new Ruleset { Name = r.GetAttribute("name"), CellSize = Int(r, "cell_size"), MaxGenDistSqr = Int(r, "max_gen_dist_sqr") };
			foreach (XmlElement c in r.SelectNodes("cell_rule"))
			{
				CellRule cellRule = new CellRule { Prob = Float(c, "prob"), CavesMinMax = Vec(c, "caves") };
				foreach (XmlElement h in c.SelectNodes("hub_rule"))
				{
					// Without "type" the hub is a default_hub. Without "layout", GetAttribute
					// gives an empty string, so HasHubLayout is false.
					cellRule.HubRules.Add(new HubRule { Prob = Float(h, "prob"), HubLayoutName = h.GetAttribute("layout"), HubType = h.HasAttribute("type") ? Enum.Parse<HubCell.BiomeCellType>(h.GetAttribute("type")) : HubCell.BiomeCellType.default_hub, PathRadius = Int(h, "path_radius"), PathMaterial = new BlockValue((uint)Int(h, "path_material")), WidthMinMax = Vec(h, "width"), HeightMinMax = Vec(h, "height"), PrefabSpawnRules = new List<string>(List(h, "spawn_rules")) });
				}
				foreach (XmlElement w in c.SelectNodes("wilderness_rule"))
				{
					cellRule.WildernessRules.Add(new WildernessRule { Prob = Float(w, "prob"), SpawnMinMax = Vec(w, "spawn"), PathRadius = Int(w, "path_radius"), PathMaterial = new BlockValue((uint)Int(w, "path_material")), PrefabSpawnRules = new List<string>(List(w, "spawn_rules")) });
				}
				CurrentRuleset.CellRules.Add(cellRule);
			}
		}

		/// <summary>A hub layout of the township, picked by the random; null when there is none.</summary>
		public HubLayout GetRandomHubLayout(HubCell.TownshipType _township, System.Random _random)
		{
			List<HubLayout> layouts = new List<HubLayout>();
			foreach (HubLayout layout in HubLayouts.Values)
			{
				if (layout.TownshipType == _township)
				{
					layouts.Add(layout);
				}
			}
			// Layouts are filtered in dictionary order, and the caller's Random chooses among
			// them. With no layout of that township, the result is null.
			return layouts.Count == 0 ? null : layouts[_random.Next(layouts.Count)];
		}

		/// <summary>A seed from the world seed and a position.</summary>
		public static int PosSeed(int _x, int _y)
		{
			// The multiplications wrap on overflow. For example, seed 0 at (1, 0) gives 73856093.
			return RandomWorldGenerator.Instance.Seed ^ (_x * 73856093) ^ (_y * 19349663);
		}

		/// <summary>One of the rules, by their Prob weights, chosen by the world seed and position; null when none.</summary>
		public static T Pick<T>(List<T> _rules, int _x, int _y) where T : class
		{
			// The weights are summed, and then a seeded sample in [0, total) walks the rules. For
			// weights 1 and 3, the total is 4. A sample of 2.5 becomes 1.5 after the first rule
			// and -1.5 after the second, so the second rule is chosen.
			float total = 0f;
			foreach (T rule in _rules)
			{
				total += Prob(rule);
			}
			float sample = (float)new System.Random(PosSeed(_x, _y)).NextDouble() * total;
			foreach (T rule in _rules)
			{
				sample -= Prob(rule);
				if (sample < 0f)
				{
					return rule;
				}
			}
			// This is reached for an empty list, or when all weights are zero, because 0 minus 0
			// is never below zero.
			return null;
		}

		private static float Prob(object _rule)
		{
			// This handles CellRule, HubRule and WildernessRule. Any other type fails the cast.
			return _rule is CellRule c ? c.Prob : _rule is HubRule h ? h.Prob : ((WildernessRule)_rule).Prob;
		}

		private static int Int(XmlElement _e, string _name)
		{
			// InvariantCulture makes the parse independent of the machine's locale.
			return _e.HasAttribute(_name) ? int.Parse(_e.GetAttribute(_name), CultureInfo.InvariantCulture) : 0;
		}

		private static float Float(XmlElement _e, string _name)
		{
			return _e.HasAttribute(_name) ? float.Parse(_e.GetAttribute(_name), CultureInfo.InvariantCulture) : 0f;
		}

		private static int[] Ints(string _s)
		{
			return Array.ConvertAll(_s.Split(','), s => int.Parse(s, CultureInfo.InvariantCulture));
		}

		private static Vector2 Vec(XmlElement _e, string _name)
		{
			if (!_e.HasAttribute(_name))
			{
				return Vector2.zero;
			}
			string[] v = _e.GetAttribute(_name).Split(',');
			// The value must be "x,y", for example "0.5,2". Extra parts are ignored.
			return new Vector2(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture));
		}

		private static string[] List(XmlElement _e, string _name)
		{
			// The split keeps spaces, so "a, b" gives " b". Names must be listed without spaces
			// around the commas.
			return _e.HasAttribute(_name) ? _e.GetAttribute(_name).Split(',') : new string[0];
		}
	}
}
