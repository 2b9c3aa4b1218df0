/// <summary>The stack in the player's hand while dragging; its label shows it.</summary>
public class XUiC_DragAndDropWindow : XUiController
{
	private static XUiC_DragAndDropWindow instance;

	private static ItemStack currentStack = ItemStack.Empty;

	public static ItemStack CurrentStack
	{
		get { return currentStack; }
		set
		{
			currentStack = value;
			if (instance != null)
			{
				((XUiV_Label)instance.ViewComponent).Text = XUiC_ItemStack.GetLabel(value);
			}
		}
	}

	public override void Init()
	{
		base.Init();
		instance = this;
	}
}
