using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scene stand-in: engine scenes and prefabs are not written, so the root objects the game
/// expects and each window's object tree are built here from one table of child paths and the
/// components they carry.
/// </summary>
public static partial class Scene
{
	public static readonly (string path, Type[] components)[] Table =
	{
		("Main Camera", new[] { typeof(Camera), typeof(AmplifyMotionEffect), typeof(AudioListener) }),
		("World/Box", new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(AmplifyMotionObject) }),
		("World/Crate", new[] { typeof(MeshFilter), typeof(MeshRenderer), typeof(AmplifyMotionObject) }),
		("FX/TemporaryObject", new[] { typeof(TemporaryObject) }),
		("HUD/FuelGauge", new[] { typeof(NGuiFuelGauge) }),
		("HUD/RotatingText", new[] { typeof(RotatingText) }),
		("HUD/GridPanel", new[] { typeof(NGuiGridPanelClipping) }),
		("Windows/OptionsNetwork", new[] { typeof(NGuiWdwOptionsNetwork) }),
		("GameManager", new[] { typeof(GUIWindowManager), typeof(GameManager), typeof(CustomInputs) }),
		("XUi", new[] { typeof(XUi) }),
		("BackgroundMusic", new[] { typeof(BackgroundMusicMono) }),
		("Windows", new[] { typeof(NGUIWindowManager) }),
		("Windows/TitleMenu/Panel1", new[] { typeof(UIPanel), typeof(NGuiPanelFade) }),
		("Windows/TitleMenu/Panel1/lblTitle", new[] { typeof(UILabel), typeof(UILocalize) }),
		("Windows/TitleMenu/Panel1/lblLanguage", new[] { typeof(UILabel), typeof(UILocalize) }),
		("Windows/TitleMenu/Panel1/popLanguage", new[] { typeof(UIPopupList), typeof(NGuiLanguageSelection), typeof(BoxCollider) }),
		("Windows/TitleMenu/Panel1/btnNext", new[] { typeof(UIButton), typeof(NGuiSwitchToNextPanel), typeof(BoxCollider) }),
		("Windows/TitleMenu/Panel2", new[] { typeof(UIPanel), typeof(NGuiPanelFade) }),
		("Windows/TitleMenu/Panel2/btnBack", new[] { typeof(UIButton), typeof(NGuiSwitchToNextPanel), typeof(BoxCollider) }),
		("Windows/OptionsSelect", new Type[0]),
		("Windows/OptionsAudio", new[] { typeof(NGuiWdwOptionsAudio) }),
		("Windows/OptionsAudio/btnOk", Button),
		("Windows/OptionsAudio/btnCancel", Button),
		("Windows/OptionsAudio/btnApply", Button),
		("Windows/OptionsAudio/btnDefaults", Button),
		("Windows/OptionsAudio/lblOveralValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblAmbienceValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblMusicValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblMicValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/lblVoiceValue", new[] { typeof(UILabel) }),
		("Windows/OptionsAudio/sldOverallVol", Slider),
		("Windows/OptionsAudio/sldAmbienceVol", Slider),
		("Windows/OptionsAudio/sldMusicVol", Slider),
		("Windows/OptionsAudio/sldMicVol", Slider),
		("Windows/OptionsAudio/sldVoiceVol", Slider),
		("Windows/OptionsAudio/sldOverallVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldAmbienceVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldMusicVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldMicVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/sldVoiceVol/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsAudio/cbxEnableVoiceChat", new[] { typeof(UICheckbox), typeof(BoxCollider), typeof(UIButton) }),
		("Windows/OptionsAudio/cbxEnableVoiceChat/Checkmark", new[] { typeof(UISprite) }),
		("Windows/OptionsControls", new[] { typeof(NGuiWdwOptionsControls) }),
		("Windows/OptionsControls/btnOk", Button),
		("Windows/OptionsControls/btnApply", Button),
		("Windows/OptionsControls/btnCancel", Button),
		("Windows/OptionsControls/btnDefaults", Button),
		("Windows/OptionsControls/btnMouse", Button),
		("Windows/OptionsControls/btnJoystick", Button),
		("Windows/OptionsControls/lblMouseSensitivityValue", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/sldMouseSensitivity", Slider),
		("Windows/OptionsControls/sldMouseSensitivity/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsControls/cbxInvertMouse", new[] { typeof(UICheckbox), typeof(BoxCollider) }),
		("Windows/OptionsControls/cbxControllerSupport", new[] { typeof(UICheckbox), typeof(BoxCollider) }),
		("Windows/OptionsControls/Controls", new[] { typeof(UIGrid) }),
		("Windows/OptionsControls/Controls/Header", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/lblName", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/lblValue", new[] { typeof(UILabel) }),
		("Windows/OptionsControls/Controls/Control/Highlight", new[] { typeof(UISprite) }),
		("Windows/OptionsControls/Controls/Control/btnKey", Button),
		("Windows/NewGame", new[] { typeof(NGuiWdwNewGame) }),
		("Windows/NewGame/btnStart", Button),
		("Windows/NewGame/btnBack", Button),
		("Windows/NewGame/btnResetGameOptions", Button),
		("Windows/NewGame/Paging/btnPreviousPage", Button),
		("Windows/NewGame/Paging/btnNextPage", Button),
		("Windows/NewGame/GameOptionsPanel", new[] { typeof(MonoGameOptionPanel) }),
		("Windows/NewGame/GameOptionsPanel/Page1/GameMode", new[] { typeof(UIPopupList), typeof(BoxCollider) }),
		("Windows/NewGame/GameOptionsPanel/Page1/ServerPassword", new[] { typeof(UIInput), typeof(GameOptionRecursiveInputMono), typeof(BoxCollider) }),
		("Windows/NewGame/GameOptionsPanel/Page1/WorldGenSeed", new[] { typeof(UIInput), typeof(GameOptionRecursiveInputMono), typeof(BoxCollider) }),
		("Windows/NewGame/GameOptionsPanel/Page2/ServerPort", new[] { typeof(UIInput), typeof(GameOptionRecursiveInputMono), typeof(BoxCollider) }),
		("Windows/OptionsGraphics", new[] { typeof(NGuiWdwOptionsGraphics) }),
		("Windows/OptionsGraphics/btnOk", Button),
		("Windows/OptionsGraphics/btnCancel", Button),
		("Windows/OptionsGraphics/btnApply", Button),
		("Windows/OptionsGraphics/btnDefaults", Button),
		("Windows/OptionsGraphics/lblSettingsAvailability", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblViewDistance", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblChunkViewDistance", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblFOVValue", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblGOBackgroundValue", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblGOForegroundValue", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblLODValue", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/lblTextureQuality32BitWarning", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/HUDOptionsGroup/lblHudOpacityValue", new[] { typeof(UILabel) }),
		("Windows/OptionsGraphics/sldChunkViewDistance", Slider),
		("Windows/OptionsGraphics/sldFOV", Slider),
		("Windows/OptionsGraphics/sldGOBackground", Slider),
		("Windows/OptionsGraphics/sldGOForeground", Slider),
		("Windows/OptionsGraphics/sldLODDistance", Slider),
		("Windows/OptionsGraphics/HUDOptionsGroup/sldHudOpacity", Slider),
		("Windows/OptionsGraphics/sldChunkViewDistance/Thumb", new[] { typeof(UISprite) }),
		("Windows/OptionsGraphics/popGraphicsQuality", new[] { typeof(UIPopupList), typeof(NGuiButtonOnClickHandler), typeof(BoxCollider) }),
		("Windows/OptionsGraphics/popResolution", Popup),
		("Windows/OptionsGraphics/popVsync", Popup),
		("Windows/OptionsGraphics/popAA", Popup),
		("Windows/OptionsGraphics/popShadows", Popup),
		("Windows/OptionsGraphics/popTextureQuality", Popup),
		("Windows/OptionsGraphics/popReflectionQuality", Popup),
		("Windows/OptionsGraphics/popTreeQuality", Popup),
		("Windows/OptionsGraphics/popGrassDistance", Popup),
		("Windows/OptionsGraphics/popMotionBlur", Popup),
		("Windows/OptionsGraphics/popTonemapping", Popup),
		("Windows/OptionsGraphics/popWaterQuality", Popup),
		("Windows/OptionsGraphics/HUDOptionsGroup/popHudSize", Popup),
		("Windows/OptionsGraphics/cbxFullscreen", Checkbox),
		("Windows/OptionsGraphics/cbxBloom", Checkbox),
		("Windows/OptionsGraphics/cbxDOF", Checkbox),
		("Windows/OptionsGraphics/cbxSunShafts", Checkbox),
		("Windows/OptionsGraphics/cbxDeferredLighting", Checkbox),
		("Windows/OptionsGraphics/cbxSSAO", Checkbox),
		("Windows/OptionsGraphics/cbxObjectBlur", Checkbox),
		("Windows/OptionsGraphics/cbxReflectedShadows", Checkbox),
		("Windows/OptionsGraphics/HUDOptionsGroup/cbxShowCrosshair", Checkbox),
		("Windows/OptionsGraphics/HUDOptionsGroup/cbxShowCompass", Checkbox),
		("Steam", new[] { typeof(Steam) }),
		("ConnectionManager", new[] { typeof(ConnectionManager) }),
		("Tooltip", new[] { typeof(UILabel), typeof(NGuiTooltip) }),
		("Windows/ConnectToServer", new[] { typeof(NGuiWdwConnectToServerV2) }),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblServerList", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnlstToolbar", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntStock", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntModded", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntPeer", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntFriends", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntHistory", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/lblCntLAN", Label),
		("Windows/ConnectToServer/PanelLeft/PanelTop/edtFilterServerName", Input),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForServerName", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForWorldName", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForLocked", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForVAC", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForRunning", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForDifficulty", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForFeral", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForPlayers", SortHeader),
		("Windows/ConnectToServer/PanelLeft/PanelTop/btnSortForPing", SortHeader),
		("Windows/ConnectToServer/PanelLeft/btnlstServers", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnlstPages", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnBack", Button),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnRefresh", new[] { typeof(UIButton), typeof(TweenColor), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/btnConnect", Button),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/edtIP", Input),
		("Windows/ConnectToServer/PanelLeft/PanelBottom/edtPort", Input),
		("Windows/ConnectToServer/PanelLeft/pupNeedEAC/lblNeedEAC", Label),
		("Windows/ConnectToServer/PanelLeft/pupNeedEAC/btnPassSubmit", Button),
		("Windows/ConnectToServer/PanelRight/PanelTop/lblServerName", Label),
		("Windows/ConnectToServer/PanelRight/PanelTop/lblServerDescription", Label),
		("Windows/ConnectToServer/PanelRight/PanelBottom/btnWeblink", new[] { typeof(UILabel), typeof(NGuiButtonWWW), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelRight/PanelBottom/btnFavorites", Button),
		("Windows/ConnectToServer/PanelRight/btnlstProperties", new[] { typeof(NGuiActionList) }),
		("Windows/ConnectToServer/PanelRight/ServerRow", new[] { typeof(MonoGameBrowserServerRow), typeof(BoxCollider) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Background", new[] { typeof(UISprite) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblGameName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblPlayerName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblGameMode", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblLevelName", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblCurrentPlayers", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblMaxPlayers", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/lblCountryCode", Label),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/texLock", new[] { typeof(UITexture) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/sprVAC", new[] { typeof(UISprite) }),
		("Windows/ConnectToServer/PanelRight/ServerRow/Icons/texStar", new[] { typeof(UITexture), typeof(MonoGameBrowserFavoritesIcon), typeof(BoxCollider) }),
		("Windows/ServerPassword", new[] { typeof(NGuiWdwServerPassword) }),
		("Windows/ServerPassword/lblWrongPassword", Label),
		("Windows/ServerPassword/edtPassword", Input),
		("Windows/ServerPassword/btnSubmit", Button),
		("Windows/ServerPassword/btnCancel", Button),
	};

	/// <summary>Objects the scene holds switched off: the windows (until opened) and row templates.</summary>
	public static readonly string[] Inactive =
	{
		"Windows/OptionsNetwork", "Windows/TitleMenu", "Windows/TitleMenu/Panel2", "Windows/OptionsSelect", "Windows/OptionsAudio",
		"Windows/OptionsControls", "Windows/OptionsControls/Controls/Control", "Windows/NewGame", "Windows/OptionsGraphics",
		"Windows/ConnectToServer", "Windows/ConnectToServer/PanelLeft/pupNeedEAC", "Windows/ConnectToServer/PanelRight/ServerRow/Icons", "Windows/ServerPassword",
	};

	/// <summary>
	/// Builds the scene: as the engine loads a prefab, every row's object is made with its parents
	/// and tagged first, the inactive ones are switched off, then the rows' components are added
	/// (Awake finds the whole tree), then the prefab wiring.
	/// </summary>
	public static void Build()
	{
		List<(string path, Type[] components)> rows = new List<(string, Type[])>(Table);
		rows.AddRange(Actors());
		rows.AddRange(CraftingTable);
		foreach ((string path, Type[] _) in rows)
		{
			Make(path);
		}
		foreach ((string path, string tag) in Tags)
		{
			Make(path).tag = tag;
		}
		foreach (string path in Inactive.Concat(CraftingInactive))
		{
			Find(path).SetActive(false);
		}
		foreach ((string path, Type[] components) in rows)
		{
			GameObject go = Make(path);
			foreach (Type t in components)
			{
				go.AddComponent(t);
			}
		}
		Find("Main Camera").tag = "MainCamera";
		foreach (MeshFilter f in UnityEngine.Object.FindObjectsOfType<MeshFilter>())
		{
			f.mesh = new Mesh { name = f.name };
			f.GetComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) };
		}
		SetUpMenus();
		SetUpNetwork();
		SetUpActors();
		SetUpCrafting();
	}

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

	/// <summary>Finds the object at PATH, inactive ones too, making it and its parents if missing.</summary>
	public static GameObject Make(string path)
	{
		string[] parts = path.Split('/');
		Transform t = null;
		foreach (string part in parts)
		{
			Transform next = t == null ? Root(part) : t.Find(part);
			if (next == null)
			{
				next = new GameObject(part).transform;
				next.SetParent(t, false);
			}
			t = next;
		}
		return t.gameObject;
	}

	/// <summary>Finds the object at PATH, inactive ones too, or null.</summary>
	public static GameObject Find(string path)
	{
		string[] parts = path.Split(new[] { '/' }, 2);
		Transform root = Root(parts[0]);
		Transform t = root == null || parts.Length == 1 ? root : root.Find(parts[1]);
		return t == null ? null : t.gameObject;
	}

	private static Transform Root(string name)
	{
		foreach (Transform t in UnityEngine.Object.FindRoots())
		{
			if (t.name == name)
			{
				return t;
			}
		}
		return null;
	}
}
