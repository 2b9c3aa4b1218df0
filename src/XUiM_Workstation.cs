/// <summary>The data of an open workstation: the stacks in its output.</summary>
public class XUiM_Workstation
{
	public ItemStack[] OutputStacks = new ItemStack[0];

	public void SetOutputStacks(ItemStack[] _stacks)
	{
		OutputStacks = _stacks;
	}
}
