/*
 * Tracks whether the local player's buffs have changed while this window is open: the buff
 * callbacks set a dirty flag, and the next Update clears it.
 */
using UnityEngine;

public class XUiC_ActiveBuffWindow : XUiController, IEntityBuffsChanged
{
    private XUiV_Label label;
    private bool isDirty;
    public XUiC_ActiveBuffWindow() { }
    public override void Init()
    {
        base.Init();
        this.isDirty = true;
    }
    public override void Update(float _dt)
    {
        if (this.isDirty)
        {
            EntityPlayer player = XUiM_Player.GetPlayer(-1);
            // Clearing the flag here means later frames skip this branch until a buff event or
            // OnOpen sets it again.
            this.isDirty = false;
        }
        base.Update(_dt);
    }
    public override void OnOpen()
    {
        base.OnOpen();
        // Registering here and removing in OnClose means buff events reach this window only while
        // it is open.
        XUiM_Player.GetPlayer(-1).Stats.AddBuffChangedDelegate(this);
        this.isDirty = true;
    }
    public override void OnClose()
    {
        base.OnClose();
        XUiM_Player.GetPlayer(-1).Stats.RemoveBuffChangedDelegate(this);
    }
    public void EntityBuffAdded(Buff _buff)
    {
        this.isDirty = true;
    }
    public void EntityBuffRemoved(Buff _buff)
    {
        this.isDirty = true;
    }
}
