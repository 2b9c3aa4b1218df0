/*
 * Sets up the HUD: it lists three skin folder names, registers a TextFileWindow and binds the
 * life-stat bars before turning LifeStats on.
 */
using UnityEngine;

/// <summary>The HUD's and the editor windows' part of the scene: what their prefabs and the project's assets give.</summary>
public static partial class Scene
{
	private static void SetUpHud()
	{
		Resources.Folders["Skins"] = new[] { "skin0", "skin1", "skin2" };
		GameManager.Instance.windowManager.Add(new TextFileWindow());
		NGuiLifeStats life = Find("HUD/LifeStats").GetComponent<NGuiLifeStats>();
		Transform bars = life.transform;
		// A plain name makes Transform.Find look only at direct children and return null when none
		// matches, so each bar must sit right under LifeStats.
		life.TransformStamina = bars.Find("Stamina");
		life.TransformStaminaBacking = bars.Find("StaminaBacking");
		life.TransformStaminaBackingGlow = bars.Find("StaminaBackingGlow");
		life.TransformHealth = bars.Find("Health");
		life.TransformHealthBacking = bars.Find("HealthBacking");
		life.TransformHealthBackingGlow = bars.Find("HealthBackingGlow");
		life.TransformFood = bars.Find("Food");
		life.TransformWater = bars.Find("Water");
		life.gameObject.SetActive(true);
		Find("HUD/Buffs/Template/Icon").GetComponent<NguiBuffIcon>().IsHudIcon = true;
	}
}
