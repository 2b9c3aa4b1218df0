/// <summary>The creative browser's cells: one page of the stacks it is given, Length cells a page.</summary>
public class XUiC_CreativeStackGrid : XUiController
{
	private ItemStack[] slots = new ItemStack[0];

	private int page;

	public int Length
	{
		get { return GetChildrenByType<XUiC_CreativeStack>().Length; }
	}

	public int Page
	{
		get { return page; }
		set
		{
			page = value;
			XUiController[] cells = GetChildrenByType<XUiC_CreativeStack>();
			for (int i = 0; i < cells.Length; i++)
			{
				int index = page * cells.Length + i;
				((XUiC_CreativeStack)cells[i]).ItemStack = index < slots.Length ? slots[index] : ItemStack.Empty;
			}
		}
	}

	public void SetSlots(ItemStack[] _stacks)
	{
		slots = _stacks;
		Page = page;
	}
}
