/*
 * Drives the HUD survival gauges each frame. These are the food, water, stamina and health fill
 * amounts, plus a wellness level that sets the height and position of the health and stamina bars
 * and their glows. Update finds the local player lazily, and OnDisable drops it so it is looked up
 * again; Update then calls one method per stat. Each method draws from a smoothed value kept in a
 * field and then steps that value toward the player's real fraction, so gauges ease over several
 * frames instead of jumping. A change in wellness also pulses the glow and plays an up or down
 * sound.
 */
using System;
using UnityEngine;

public class NGuiLifeStats : MonoBehaviour
{
    public Transform TransformStamina;
    public Transform TransformStaminaBacking;
    public Transform TransformStaminaBackingGlow;
    public Transform TransformHealth;
    public Transform TransformHealthBacking;
    public Transform TransformHealthBackingGlow;
    public Transform TransformFood;
    public Transform TransformWater;
    public Transform TransformCompass;
    public Transform TransformMinimap;
    public Transform TransformSprites;

    /// <summary>
    /// Smoothed fractions last drawn for each stat. They start at 0, so gauges fill up from empty
    /// when a player is first seen.
    /// </summary>
    private float foodLivesPrevious;
    private float drinkLivesPrevious;
    private float staminaLivesPrevious;
    private float healthLivesPrevious;
    private float wellnessLivesPrevious;
    /// <summary>
    /// Glow pulse phase. It is set to 1 when wellness changes and then decays toward 0; glowAlpha
    /// is computed from it.
    /// </summary>
    private float wellnessLivesModifier;

    /// <summary>
    /// Last wellness value seen, compared each frame to detect a change.
    /// </summary>
    private float wellnessPrevious;

    private bool updateImages;

    private UISprite spriteStamina;
    private UISprite spriteStaminaBacking;
    private UISprite spriteStaminaBackingGlow;

    private UISprite spriteHealth;
    private UISprite spriteHealthBacking;
    private UISprite spriteHealthBackingGlow;

    private UISprite spriteFood;
    private UISprite spriteWater;

    private EntityPlayer player;


    protected void Awake()
    {
        spriteStamina = TransformStamina.GetComponent<UISprite>();
        spriteStaminaBacking = TransformStaminaBacking.GetComponent<UISprite>();
        spriteStaminaBackingGlow = TransformStaminaBackingGlow.GetComponent<UISprite>();

        spriteHealth = TransformHealth.GetComponent<UISprite>();
        spriteHealthBacking = TransformHealthBacking.GetComponent<UISprite>();
        spriteHealthBackingGlow = TransformHealthBackingGlow.GetComponent<UISprite>();

        spriteFood = TransformFood.GetComponent<UISprite>();
        spriteWater = TransformWater.GetComponent<UISprite>();
    }

    protected void OnDisable()
    {
        player = null;
    }

    protected void Update()
    {
        // A player is looked up only while none is held and a world exists.
        if ((player == null) && (GameManager.Instance.World != null))
        {
            player = GameManager.Instance.World.GetLocalPlayer();
        }

        if (player == null)
        {
            return;
        }

        if (updateImages == false)
        {
            if (wellnessPrevious != player.Stats.Wellness.Value)
            {
                updateImages = true;
                wellnessPrevious = player.Stats.Wellness.Value;
            }
        }

        if (TransformMinimap != null)
        {
            // Turns the minimap and sprite layers about the screen axis by the player's yaw.
            TransformMinimap.localEulerAngles = new Vector3(0, 0, player.rotation.y);
        }
        if (TransformSprites != null)
        {
            TransformSprites.localEulerAngles = new Vector3(0, 0, player.rotation.y);
        }

        // Lerp factor for this frame. At 60 fps it is about 0.05, so each smoothed value covers
        // roughly 5% of the remaining gap per frame. Mathf.Lerp clamps it at 1, so a frame of a
        // third of a second or longer snaps straight to the target.
        float smooth = Time.deltaTime * 3.0f;

        openFoodStat(smooth);
        openWaterStat(smooth);
        openWellnessStat(smooth);
        openStaminaStat(smooth);
        openPlayerStat(smooth);
    }

    /// <summary>
    /// Opens food stat.
    /// </summary>
    /// <param name='_deltaTime'>
    /// Delta time.
    /// </param>
    void openFoodStat(float _deltaTime)
    {   
        // normalize the food bias stuff
        float foodLevel = Math.Max(foodLivesPrevious, 0) * 1.01f;
        // Negative values are clamped to 0 and the rest scaled by 1.01; a smoothed 0.99, which
        // Lerp nears but only slowly, draws as 0.9999.
        spriteFood.fillAmount = foodLevel;
        // The fill drawn above uses the value from before this step, so the gauge trails the stat
        // by one frame.
        foodLivesPrevious = Mathf.Lerp(foodLivesPrevious, player.foodStat.GetLifeLevelFraction(), _deltaTime);
    }

    /// <summary>
    /// Opens water stat.
    /// </summary>
    /// <param name='_deltaTime'>
    /// Delta time.
    /// </param>
    void openWaterStat(float _deltaTime)
    {
        // Same clamp, scale and lag as the food gauge.
        float waterLevel = Math.Max(drinkLivesPrevious, 0) * 1.01f;
        spriteWater.fillAmount = waterLevel;
        drinkLivesPrevious = Mathf.Lerp(drinkLivesPrevious, player.drinkStat.GetLifeLevelFraction(), _deltaTime);
    }

    void openWellnessStat(float _deltaTime)
    {
        // normalize the wellness bias stuff
        float wellnessLevel = Math.Max(wellnessLivesPrevious, 0) * 1.01f;

        // Linear height mapping: wellness 0 gives 12 and 1 gives 256, so 0.5 gives 134; the glow
        // runs from 16 to 330. Lerp clamps its factor, so the 1.01 scale cannot push heights past
        // the top.
        int backingWellness = System.Convert.ToInt32(Mathf.Lerp(12, 256, wellnessLevel));
        int backingGlowWellness = System.Convert.ToInt32(Mathf.Lerp(16, 330, wellnessLevel)); // 16 - 330

        // Bars also move up as they grow, with y running from -49 to 64 (69 for the glow). Health
        // and stamina share these values, so the two columns stay aligned.
        float ypos = Mathf.Lerp(-49, 64, wellnessLevel);
        float yposGlow = Mathf.Lerp(-49, 69f, wellnessLevel);

        spriteHealth.height = backingWellness;
        spriteHealthBacking.height = backingWellness;
        spriteHealthBackingGlow.height = backingGlowWellness;

        spriteStamina.height = backingWellness;
        spriteStaminaBacking.height = backingWellness;
        spriteStaminaBackingGlow.height = backingGlowWellness;

        spriteHealth.transform.localPosition = new Vector3(0, ypos, 0);
        spriteHealthBacking.transform.localPosition = new Vector3(0, ypos, 0);
        spriteHealthBackingGlow.transform.localPosition = new Vector3(0, yposGlow, 0);

        spriteStamina.transform.localPosition = new Vector3(0, ypos, 0);
        spriteStaminaBacking.transform.localPosition = new Vector3(0, ypos, 0);
        spriteStaminaBackingGlow.transform.localPosition = new Vector3(0, yposGlow, 0);

        // Any change in wellness restarts the pulse at 1 and plays the increase or decrease sound
        // according to direction.
        if (wellnessPrevious != player.Stats.Wellness.Value)
        {
            wellnessLivesModifier = 1;
            if (player.Stats.Wellness.Value > wellnessPrevious)
            {
                player.PlayLocalOneShot("Misc/wellness_increase");
            }
            else
            {
                player.PlayLocalOneShot("Misc/wellness_decrease");
            }
            wellnessPrevious = player.Stats.Wellness.Value;
        }
        else
        {
            // With no change, the pulse decays at 0.35 times the stat smoothing rate.
            wellnessLivesModifier = Mathf.Lerp(wellnessLivesModifier, 0, _deltaTime * 0.35f);
        }

        // alpha = 1 - cos^4(pi*m). Both m = 1 and m = 0 give 0, and m = 0.5 gives 1, so the glow
        // fades in and out as m decays; m = 0.75 gives 1 - 0.25 = 0.75.
        float glowAlpha = -Mathf.Pow(Mathf.Cos(wellnessLivesModifier * Mathf.PI), 4) + 1f;

        // The health glow is kept at 60% of the stamina glow's opacity.
        spriteHealthBackingGlow.alpha = glowAlpha * .6f;
        spriteStaminaBackingGlow.alpha = glowAlpha;

        // The target is wellness as a float fraction of its maximum.
        wellnessLivesPrevious = Mathf.Lerp(wellnessLivesPrevious, (float)player.Stats.Wellness.Value / (float)player.Stats.Wellness.Max, _deltaTime);

    }

    /// <summary>
    /// Shows the stamina stat.
    /// </summary>
    /// <param name="_deltaTime">_delta time.</param>
    void openStaminaStat(float _deltaTime)
    {
        // normalize the stamina bias stuff
        float staminaLevel = Math.Max(staminaLivesPrevious, 0) * 1.01f;
        spriteStamina.fillAmount = staminaLevel;
        // Targets for stamina and health are current over maximum, computed in float.
        staminaLivesPrevious = Mathf.Lerp(staminaLivesPrevious, (float)player.Stamina / (float)player.GetMaxStamina(), _deltaTime);
    }

    /// <summary>
    /// Opens player stat.
    /// </summary>
    /// <param name='_deltaTime'>
    /// Delta time.
    /// </param>
    void openPlayerStat(float _deltaTime)
    {
        // normalize the health bias stuff
        float healthLevel = Math.Max(healthLivesPrevious, 0) * 1.01f;
        spriteHealth.fillAmount = healthLevel;
        healthLivesPrevious = Mathf.Lerp(healthLivesPrevious, (float)player.Health / (float)player.GetMaxHealth(), _deltaTime);
    }
}
