/*
 * Binds the NGUI EditEntity window to one Entity so its yaw and health can be changed with
 * sliders, and lets it be deleted or the window closed. The constructor looks up the controls once
 * and hooks slider changes and button clicks back to this object. SetEntity must run before the
 * window opens, since OnOpen and every handler read the held entity. The sliders map 0 to 1 onto 0
 * to 360 degrees of yaw and onto 0 to max health.
 */
using UnityEngine;


public class GUIWindowEditEntity : GUIWindowNGUI, INGuiButtonOnClick
{
    #region Members
    private Entity entity;
    private UISlider slider_yaw;
    private UISlider slider_healthBar;
    private UILabel lbl_yawDegree;
    private UILabel lbl_healthValue;
    private Transform btn_deleteEntity;
    private Transform btn_close;
    #endregion


    public GUIWindowEditEntity()
        : base(EnumNGUIWindow.EditEntity)
    {
        // Each control is found by child name under the window's transform, and each slider's
        // onChange list gets the handler that writes back to the entity.
        slider_yaw = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("sldYaw").GetComponent<UISlider>();
        EventDelegate.Add(slider_yaw.onChange, OnSliderYawValueChanged);
        lbl_yawDegree = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("lblYawDegree").GetComponent<UILabel>();

        slider_healthBar = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("sldHealth").GetComponent<UISlider>();
        EventDelegate.Add(slider_healthBar.onChange, OnSliderHealthValueChanged);
        lbl_healthValue = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("lblHealthValue").GetComponent<UILabel>();

        btn_deleteEntity = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("btnDeleteEntity");
        // Setting OnClickDelegate routes both buttons' clicks to NGuiButtonOnClick, which tells
        // them apart by Transform.
        btn_deleteEntity.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;

        btn_close = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("btnClose");
        btn_close.GetComponent<NGuiButtonOnClickHandler>().OnClickDelegate = this;
    }

    #region Public
    public void SetEntity(Entity _e)
    {
        // The entity is stored before any slider value is set, so if a change event fires, the
        // handlers act on this entity.
        entity = _e;

        // Yaw is normalised into the slider range: a rotation.y of 90 gives 0.25.
        slider_yaw.value = entity.rotation.y / 360;

        if (entity is EntityAlive)
        {
            EntityAlive ea = _e as EntityAlive;
            // One step per health point from 0 to max health, so the slider moves in whole health points.
            slider_healthBar.numberOfSteps = ea.GetMaxHealth() + 1;
            // Health as a fraction of max: 30 of 100 health gives 0.3.
            slider_healthBar.value = (float)ea.Health / (float)ea.GetMaxHealth();
        }
        else
        {
            // Entities that are not EntityAlive get an empty health slider, and
            // updateHealthValueLabel then shows 0.
            slider_healthBar.value = 0;
            slider_healthBar.numberOfSteps = 0;
        }

        updateYawDegreeLabel();
        updateHealthValueLabel();
    }
    /// <summary>
    /// returns the entity being edited
    /// </summary>
    /// <returns></returns>
    public Entity GetEntity()
    {
        return entity;            
    }
   #endregion Public          

    #region Private
    private void updateYawDegreeLabel()
    {
        lbl_yawDegree.text = string.Format("{0:F1}", entity.rotation.y);
    }
    private void updateHealthValueLabel()
    {
        int hp_val = 0;

        if (entity is EntityAlive)  
            hp_val = (entity as EntityAlive).Health;

        lbl_healthValue.text = string.Format("{0}", hp_val);
    }
	#endregion Private

    #region Public Overrides
    public override void OnOpen()
	{
        base.OnOpen();
        Transform label_entity = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.EditEntity).Find("lblEntityName");

        UILabel epName = label_entity.GetComponent<UILabel>();
        // Reads entity.name, so SetEntity must have been called before the window is opened.
        epName.text = entity.name;
	}

    public void OnSliderYawValueChanged()
    {
        // UIProgressBar.current is the slider raising the event; a value of 0.5 sets yaw to 180
        // while the x and z rotation stay as they were.
        float val = UIProgressBar.current.value;             
        entity.SetRotation(new Vector3(entity.rotation.x, 360 * val, entity.rotation.z));      
        updateYawDegreeLabel();
    }

    public void OnSliderHealthValueChanged()
    {
        float val = UIProgressBar.current.value;
        // The slider fraction is scaled by max health, passed with 1f through Utils.FastMax and
        // truncated to int: 0.5 with max 100 gives 50.
        if (entity is EntityAlive)
        {
            (entity as EntityAlive).Health = (int)Utils.FastMax((val * (entity as EntityAlive).GetMaxHealth()), 1f);
            updateHealthValueLabel();
        }
    }
    #endregion
    #region INGuiButtonOnClick Implementation

    public void NGuiButtonOnClick(Transform _t)
    {
        if (_t == btn_close)
        {
            windowManager.Close(this);            
        }
        else if (_t == btn_deleteEntity)
        {
            entity.MarkToUnload();
            // Living entities also get their death time set to int.MaxValue before the window
            // closes.
            if (entity is EntityAlive)            
                (entity as EntityAlive).SetDeathTime(int.MaxValue);
            
            windowManager.Close(this);
        }
    }

    #endregion
}
