/*
 * Drives the toolbelt's visibility binding from the local player, which is fetched on first open:
 * the toolbelt is hidden with no player, while attached to a vehicle, or when dead.
 */
using System;

public class XUiC_ToolbeltWindow : XUiController
{
	public override bool GetBindingValue(ref string value, BindingItem binding)
	{
		string text = binding.FieldName.ToLower();
		if (text != null) {
			switch (text) {
			case "toolbeltvisible":
				if (this.player == null) {
					value = "false";
					return true;
				}
				if (this.player.AttachedToEntity != null && this.player.AttachedToEntity is EntityVehicle) {
					value = false.ToString();
					return true;
				}
				value = (!this.player.IsDead()).ToString();
				return true;
			}
		}
		return false;
	}

	public override void Update(float _dt)
	{
		base.Update(_dt);
		// Refreshing every frame lets visibility follow death and mounting without events.
		this.RefreshBindings(false);
	}

	public override void OnOpen()
	{
		base.OnOpen();
		if (this.player == null) {
			this.player = XUiM_Player.GetPlayer(-1);
		}
	}

	private EntityPlayer player;
}
