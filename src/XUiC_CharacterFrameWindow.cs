/*
 * Drives a character window that shows the local player's name, level, defense and weight values,
 * plus a rendered 3D preview of the player's UMA avatar. Init looks up the labels and the preview
 * controls, and finds the UMA generator and libraries in the scene. OnOpen subscribes to equipment
 * refreshes, raises both update flags and creates the render texture. Update acts on the flags:
 * bNeedReload fills the text labels once per open, and doPreview calls MakePreview, which
 * registers this window with an EModelUMA model and marks its UMA data dirty.
 * umaData_OnCharacterUpdated rebuilds a separate preview avatar from the player's recipe for the
 * render texture, umaData_OnCharacterCreated adjusts that avatar's third material, and OnClose
 * releases the texture and removes the listeners.
 */
using System;
using UnityEngine;
using UMA;

public class XUiC_CharacterFrameWindow : XUiController
{
    private RenderTextureSystem m_playerPreviewTexture = new RenderTextureSystem();

    private XUiV_Label m_levelLabel;

    private XUiV_Label m_nameLabel;

    private XUiV_Label m_lblConcussive;

    private XUiV_Label m_lblPuncture;

    private XUiV_Label m_lblRadiation;

    private XUiV_Label m_lblWaterproof;

    private XUiV_Label m_lblInsulation;

    private XUiV_Label m_lblFireproof;

    private XUiV_Label m_lblWeight;

    private XUiController m_previewControl;

    private XUiV_Texture m_playerPreviewTexControl;

    private EntityPlayer player;

    private GameObject characterPreviewHolder;

    private UMAPlayerPreviewBuilder _umaPlayerPreview;

    private Camera _cameraPreview;

    public SlotLibrary slotLibrary;

    public OverlayLibrary overlayLibrary;

    public RaceLibrary raceLibrary;

    public UMAGeneratorBase generator;

    public UMAData umaData;

    public RuntimeAnimatorController animationController;

    public float atlasResolutionScale;

    /// <summary>
    /// Set by Init and OnOpen; Update clears it only after a player is found, so the labels are
    /// retried each frame until then.
    /// </summary>
    private bool bNeedReload;

    /// <summary>
    /// Set by OnOpen and by equipment refreshes; MakePreview clears it only for an EModelUMA model,
    /// so for any other case Update keeps calling MakePreview each frame.
    /// </summary>
    private bool doPreview;

    private Transform characterPreview;

    private UMAData modelData;

    /// <summary>
    /// The avatar built by createPreviewCharacter and shown in the render texture; each character
    /// update replaces it.
    /// </summary>
    private GameObject previewAvatar;

    private Animator previewAnimator;

    public override void Init()
    {
        base.Init();
        m_previewControl = GetChildById("previewFrame");
        m_previewControl.OnPress += CharacterPreview_OnPress;
        m_previewControl.OnHover += CharacterPreview_OnHover;
        m_levelLabel = (XUiV_Label)GetChildById("levelNumber").ViewComponent;
        m_nameLabel = (XUiV_Label)GetChildById("characterName").ViewComponent;
        m_playerPreviewTexControl = (XUiV_Texture)GetChildById("playerPreview").ViewComponent;
        m_lblConcussive = (XUiV_Label)GetChildById("lblConcussive").ViewComponent;
        m_lblPuncture = (XUiV_Label)GetChildById("lblPuncture").ViewComponent;
        m_lblRadiation = (XUiV_Label)GetChildById("lblRadiation").ViewComponent;
        m_lblWaterproof = (XUiV_Label)GetChildById("lblWaterproof").ViewComponent;
        m_lblInsulation = (XUiV_Label)GetChildById("lblInsulation").ViewComponent;
        m_lblFireproof = (XUiV_Label)GetChildById("lblFireproof").ViewComponent;
        m_lblWeight = (XUiV_Label)GetChildById("lblWeight").ViewComponent;
        bNeedReload = true;
        // Scene lookups; OnOpen repeats all four if no generator was found here.
        generator = UnityEngine.Object.FindObjectOfType<UMAGenerator>();
        slotLibrary = UnityEngine.Object.FindObjectOfType<SlotLibrary>();
        overlayLibrary = UnityEngine.Object.FindObjectOfType<OverlayLibrary>();
        raceLibrary = UnityEngine.Object.FindObjectOfType<RaceLibrary>();
    }

    private void CharacterPreview_OnHover(XUiController uiControllerBase, OnHoverEventArgs e)
    {
        // Turns the preview while hovered, scaled by frame time: at 60 fps, 0.0167 × 10 ≈ 0.17 per
        // hover call.
        m_playerPreviewTexture.RotateTarget(Time.deltaTime * 10f);
    }

    private void CharacterPreview_OnPress(XUiController uiControllerBase, EventArgs eventArgs)
    {
        // Clicking the preview with a dragged stack offers it to the player's equipment; the stack
        // that PickupItem returns becomes the new dragged stack when it differs.
        if (XUiC_DragAndDropWindow.CurrentStack != ItemStack.Empty)
        {
            ItemStack itemStack = XUi.Instance.PlayerEquipment.PickupItem(XUiC_DragAndDropWindow.CurrentStack);
            if (XUiC_DragAndDropWindow.CurrentStack != itemStack)
            {
                XUiC_DragAndDropWindow.CurrentStack = itemStack;
            }
        }
    }

    private void HandleRefreshEquipment()
    {
        // Only raises the flag, so the preview rebuild happens in the next Update.
        doPreview = true;
    }

    public override void Update(float _dt)
    {
        GameManager instance = GameManager.Instance;
        if (instance == null || instance.World == null)
        {
            return;
        }
        // Runs every frame, before the player check, so objects added to the preview target stay
        // on layer 11.
        Utils.SetLayerRecursively(m_playerPreviewTexture.TargetGO, 11);
        if (bNeedReload)
        {
            // With no local player yet, returns before clearing the flag or touching the preview,
            // so the next frame retries.
            EntityPlayer player = XUiM_Player.GetPlayer(-1);
            if (player == null)
            {
                return;
            }
            m_levelLabel.Text = string.Format("等级: {0}", player.GetLevel());
            m_nameLabel.Text = player.EntityName.ToUpper();
            bNeedReload = false;
            this.player = XUiM_Player.GetPlayer(-1);
            // A null stack selects the branch that shows the player's totals.
            updateBarsFromInventory(null);
        }
        if (doPreview)
        {
            // this.player is set by the reload block, in this frame or an earlier one, before
            // bNeedReload can be false and this block reached.
            modelData = this.player.transform.GetComponentInChildren<UMAData>();
            MakePreview();
        }
        // Reassigned every frame so the control shows the render texture's current output.
        m_playerPreviewTexControl.Texture = m_playerPreviewTexture.RenderTex;
        base.Update(_dt);
    }

    public override void OnOpen()
    {
        base.OnOpen();
        XUiM_PlayerEquipment.HandleRefreshEquipment += HandleRefreshEquipment;
        bNeedReload = true;
        doPreview = true;
        if (generator == null)
        {
            generator = UnityEngine.Object.FindObjectOfType<UMAGenerator>();
            slotLibrary = UnityEngine.Object.FindObjectOfType<SlotLibrary>();
            overlayLibrary = UnityEngine.Object.FindObjectOfType<OverlayLibrary>();
            raceLibrary = UnityEngine.Object.FindObjectOfType<RaceLibrary>();
        }
        // The render texture is built only while it has no parent object, around a fresh empty
        // GameObject.
        if (m_playerPreviewTexture.ParentGO == null)
        {
            GameObject target = new GameObject();
            m_playerPreviewTexture.Create("playerpreview", target, new Vector3(0f, -0.5f, 3f), new Vector3(0f, -0.6f, 7.54f), m_playerPreviewTexControl.Size, false, 1f);
        }
    }

    public override void OnClose()
    {
        base.OnClose();
        m_playerPreviewTexture.Cleanup();
        // The model listener is removed only for an EModelUMA model; the equipment handler is
        // always removed, so reopening does not add it twice.
        if (player != null && player.emodel is EModelUMA)
        {
            (player.emodel as EModelUMA).RemoveOnCharacterUpdatedListener(this);
        }
        XUiM_PlayerEquipment.HandleRefreshEquipment -= HandleRefreshEquipment;
    }

    public void MakePreview()
    {
        if (player == null)
        {
            return;
        }
        if (player.emodel == null)
        {
            return;
        }
        // Exact type check: a subclass of EModelUMA does not match and leaves doPreview set.
        if (player.emodel.GetType().Equals(typeof(EModelUMA)))
        {
            // If characterPreview is already set, only the flag is cleared.
            if (characterPreview != null)
            {
                doPreview = false;
                return;
            }
            (player.emodel as EModelUMA).AddOnCharacterUpdatedListener(this);
            EModelUMA model = player.emodel as EModelUMA;
            UMA.UMAData avatarData = model.umaData;
            bool updateBody = true;
            bool updateCutoutMask = true;
            bool updateAtlas = true;
            // Marks body, cutout mask and atlas dirty so UMA rebuilds all three for this model.
            avatarData.Dirty(updateBody, updateCutoutMask, updateAtlas);
            doPreview = false;
        }
    }

    public void umaData_OnCharacterUpdated(UMAData obj)
    {
        // The handler removes itself from obj at the end, so it runs once per subscription.
        modelData = obj;
        if (m_playerPreviewTexture.ParentGO != null)
        {
            // The avatar of the last update goes, so the preview shows one.
            UnityEngine.Object.Destroy(previewAvatar);
            createPreviewCharacter(obj);
            // Turned 180 degrees about Y and placed at its parent's origin before SetTargetNoCopy
            // puts it in the preview.
            previewAvatar.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
            previewAvatar.transform.localPosition = Vector3.zero;
            m_playerPreviewTexture.SetTargetNoCopy(previewAvatar, new Vector3(0.05f, -2.63f, 10f), true, 1f);
        }
        obj.OnCharacterUpdated -= new Action<UMA.UMAData>(umaData_OnCharacterUpdated);
    }

    private void createPreviewCharacter(UMA.UMAData data)
    {
        previewAvatar = new GameObject();
        UMADynamicAvatar avatar = previewAvatar.AddComponent<UMADynamicAvatar>();
        // Initialize runs before the generator and recipe are assigned to avatar.umaData.
        avatar.Initialize();
        avatar.umaGenerator = generator;
        avatar.umaData.umaGenerator = generator;
        // The recipe comes from the player's UMA data through Mirror.
        avatar.umaData.umaRecipe = data.umaRecipe.Mirror();
        UMAGeneratorBuiltin builtinGenerator = generator as UMAGeneratorBuiltin;
        avatar.animationController = builtinGenerator.characterPreviewController;
        // Subscribed before UpdateNewRace, so the creation event raised by the build is not
        // missed.
        avatar.umaData.OnCharacterCreated += new Action<UMA.UMAData>(umaData_OnCharacterCreated);
        avatar.UpdateNewRace();
    }

    private void umaData_OnCharacterCreated(UMAData obj)
    {
        previewAnimator = previewAvatar.GetComponentInChildren<Animator>();
        SkinnedMeshRenderer skinnedRenderer = previewAvatar.GetComponentInChildren<SkinnedMeshRenderer>();
        if (skinnedRenderer != null)
        {
            // Only a third material slot that exists and is not null gets the Standard shader, in
            // both the materials and sharedMaterials arrays.
            if (skinnedRenderer.materials != null && skinnedRenderer.materials.Length > 2 && skinnedRenderer.materials[2] != null)
            {
                skinnedRenderer.materials[2].shader = Shader.Find("Standard");
            }
            if (skinnedRenderer.sharedMaterials != null && skinnedRenderer.sharedMaterials.Length > 2 && skinnedRenderer.sharedMaterials[2] != null)
            {
                skinnedRenderer.sharedMaterials[2].shader = Shader.Find("Standard");
            }
        }
        // Unsubscribed so this runs once per created avatar.
        obj.OnCharacterCreated -= new Action<UMA.UMAData>(umaData_OnCharacterCreated);
    }

    internal void updateBarsFromInventory(XUiC_EquipmentStack _stack)
    {
        // A non-empty stack shows that item's values, while a null or empty stack shows the
        // player's totals; in both branches each label is null-checked, so a missing label is
        // skipped.
        if (_stack != null && !_stack.ItemStack.IsEmpty())
        {
            ItemValue itemValue = _stack.ItemValue;
            if (m_lblConcussive != null)
            {
                m_lblConcussive.Text = XUiM_PlayerDefense.GetConcussive(itemValue);
            }
            if (m_lblPuncture != null)
            {
                m_lblPuncture.Text = XUiM_PlayerDefense.GetPuncture(itemValue);
            }
            if (m_lblRadiation != null)
            {
                m_lblRadiation.Text = XUiM_PlayerDefense.GetRadiation(itemValue);
            }
            if (m_lblWaterproof != null)
            {
                m_lblWaterproof.Text = XUiM_PlayerDefense.GetWaterproof(itemValue);
            }
            if (m_lblInsulation != null)
            {
                m_lblInsulation.Text = XUiM_PlayerDefense.GetInsulation(itemValue);
            }
            if (m_lblFireproof != null)
            {
                m_lblFireproof.Text = XUiM_PlayerDefense.GetFireproof(itemValue);
            }
            if (m_lblWeight != null)
            {
                m_lblWeight.Text = XUiM_PlayerDefense.GetWeight(itemValue);
            }
        }
        else
        {
            if (m_lblConcussive != null)
            {
                m_lblConcussive.Text = XUiM_PlayerDefense.GetConcussive(player);
            }
            if (m_lblPuncture != null)
            {
                m_lblPuncture.Text = XUiM_PlayerDefense.GetPuncture(player);
            }
            if (m_lblRadiation != null)
            {
                m_lblRadiation.Text = XUiM_PlayerDefense.GetRadiation(player);
            }
            if (m_lblWaterproof != null)
            {
                m_lblWaterproof.Text = XUiM_PlayerDefense.GetWaterproof(player);
            }
            if (m_lblInsulation != null)
            {
                m_lblInsulation.Text = XUiM_PlayerDefense.GetInsulation(player);
            }
            if (m_lblFireproof != null)
            {
                m_lblFireproof.Text = XUiM_PlayerDefense.GetFireproof(player);
            }
            if (m_lblWeight != null)
            {
                m_lblWeight.Text = XUiM_PlayerDefense.GetWeight(player);
            }
        }
    }
}
