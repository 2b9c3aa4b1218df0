/// <summary>A grid of a workstation window: when one of its slots changes, UpdateBackend is given all of its stacks.</summary>
public class XUiC_WorkstationGrid : XUiController
{
	public XUiM_Workstation workstationData = new XUiM_Workstation();

	public override void Init()
	{
		base.Init();
		foreach (XUiController slot in GetChildrenByType<XUiC_ItemStack>())
		{
			((XUiC_ItemStack)slot).SlotChangedEvent += (_idx, _stack) => UpdateBackend(getStacks());
		}
	}

	private ItemStack[] getStacks()
	{
		XUiController[] slots = GetChildrenByType<XUiC_ItemStack>();
		return System.Array.ConvertAll(slots, s => ((XUiC_ItemStack)s).ItemStack);
	}

	/// <summary>Hands the grid's stacks on to what stands behind it; the plain grid keeps them in its slots.</summary>
	protected virtual void UpdateBackend(ItemStack[] stackList)
	{
	}
}
