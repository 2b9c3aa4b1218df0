/*
 * While the creative window group is open, it makes sure the backpack and paging windows are also
 * open, and it marks the creative tab as selected in the paging selector. On close it shuts the
 * backpack only if it is open. The paging window is left open.
 */
using UnityEngine;

public class XUiC_CreativeWindowGroup : XUiController
{
  private XUiC_LootWindow lootWindow;
  private XUiV_Label labelTitleBlockName;
  private XUiC_WindowNonPagingHeader windowHeader;

  public XUiC_CreativeWindowGroup()
  {
  }

  public override void Init()
  {
    base.Init();
  }

  public override void OnOpen()
  {
    base.OnOpen();
    if (!GameManager.Instance.windowManager.IsWindowOpen("backpack"))
      GameManager.Instance.windowManager.Open("backpack", false, false);
    if (!GameManager.Instance.windowManager.IsWindowOpen("windowpaging"))
      GameManager.Instance.windowManager.Open("windowpaging", false, false);
    // The selector is looked up only after the paging window has been opened just above.
    XUiC_WindowSelector windowSelector = (XUiC_WindowSelector)XUi.Instance.FindWindowGroupByName("windowpaging").GetChildByType<XUiC_WindowSelector>();
    windowSelector.SetSelected("creative");
  }

  public override void OnClose()
  {
    base.OnClose();
    if (!GameManager.Instance.windowManager.IsWindowOpen("backpack"))
      return;
    GameManager.Instance.windowManager.Close("backpack");
  }
}
