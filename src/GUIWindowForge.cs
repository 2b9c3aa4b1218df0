/*
 * Opens and closes the NGUI forge screen for one TileEntityForge, which must be given through
 * SetTileEntityForge before the window opens. Opening flags the forge as in use, plays the open
 * sound, binds the fuel, input, mold and output grids to the forge, shows the NGUI window and
 * calls OpenBag(false). Closing undoes this in turn. The grids are unbound with null, which also
 * removes them as forge listeners. Then the NGUI window closes, the server is asked to unlock the
 * tile entity and the bag closes.
 */
using UnityEngine;

public class GUIWindowForge : GUIWindow
{
    public static string ID = typeof(GUIWindowForge).Name;

    #region Members
    private TileEntityForge m_TileEntityForge;
    private string m_FilterString;
    private GameManager gameManager;
    #endregion

    public GUIWindowForge(GameManager _gm) : base(ID, 0, 0, false)
    {
        gameManager = _gm;
    }

    #region Public
    public void SetTileEntityForge(TileEntityForge _te)
    {
        m_TileEntityForge = _te;
    }
    public override void OnOpen()
    {
        m_TileEntityForge.SetUserAccessing(true);
        gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Forge/forge_open");
        setForgeAssemble(m_TileEntityForge);
        NGUIWindowManager.Instance.Open(EnumNGUIWindow.Forge);
        windowManager.OpenBag(false);
    }
    private void setForgeAssemble(TileEntityForge _forge)
    {
        // Returns quietly if the NGUI window is missing; any child grid that is absent or lacks
        // NGuiInvGridForge is skipped the same way.
        Transform forge = NGUIWindowManager.Instance.GetWindow(EnumNGUIWindow.Forge);
        if (forge == null)
        {
            return;
        }

        //Fuel
        Transform invFuel = forge.Find("InvFuel");
        if (invFuel != null)
        {
            if (invFuel.GetComponent<NGuiInvGridForge>() != null)
            {
                invFuel.GetComponent<NGuiInvGridForge>().SetTileEntityForge(_forge);
            }
        }

        //Input
        Transform invInput = forge.Find("InvInput");
        if (invInput != null && invInput.GetComponent<NGuiInvGridForge>() != null)
        {
            invInput.GetComponent<NGuiInvGridForge>().SetTileEntityForge(_forge);            
        }

        //Mold
        Transform invMold = forge.Find("InvMold");
        if (invMold != null)
        {
            if (invMold.GetComponent<NGuiInvGridForge>() != null)
            {
                invMold.GetComponent<NGuiInvGridForge>().SetTileEntityForge(_forge);
            }
        }

        //Output
        Transform invOutput = forge.Find("InvOutput");
        if (invOutput != null)
        {
            if (invOutput.GetComponent<NGuiInvGridForge>() != null)
            {
                invOutput.GetComponent<NGuiInvGridForge>().SetTileEntityForge(_forge);
            }
        }
    }
    public override void OnClose()
    {
        m_TileEntityForge.SetUserAccessing(false);
        gameManager.World.audioManager.PlayLocalOneShot(gameManager.World.GetLocalPlayerId(), "Forge/forge_close");
        // Unbinding before the NGUI window closes stops the grids from reacting to later forge
        // changes, since their Update and listeners need a bound forge.
        setForgeAssemble(null);
        NGUIWindowManager.Instance.Close(EnumNGUIWindow.Forge);
        // The unlock request names the forge by GetClrIdx, world position and entityId.
        gameManager.TEUnlockServer(m_TileEntityForge.GetClrIdx(), m_TileEntityForge.ToWorldPos(), m_TileEntityForge.entityId);
        windowManager.CloseBag();
    }
    #endregion
}
