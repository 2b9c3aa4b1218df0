/*
 * Shows a 240 by 180 window holding one button, placed 20 pixels in from the left, that closes the
 * window through the window manager.
 */
using UnityEngine;

public class GUIWindowEditTileEntity : GUIWindow
{
    public static string ID = typeof(GUIWindowEditTileEntity).Name;

    #region Members 
    private int size_x;
    private int size_z;
    private int localChangeCounter;
    #endregion

	public GUIWindowEditTileEntity (GameManager _gm)
		:base(ID, 240, 180, true)
	{
	}
	
	public override void OnGUI(bool _inputActive)
	{            
		base.OnGUI(_inputActive);

		GUILayout.Space(20);
		// Each Begin call here is matched by an End call, as GUILayout requires within one OnGUI
		// pass.
		GUILayout.BeginVertical();
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		if (GUILayoutButton("确定"))
        {
            windowManager.Close(this);
        }
		GUILayout.EndHorizontal();
		GUILayout.Space(10);
		GUILayout.EndVertical(); 
	}
    
    public void SetTileEntity(TileEntity _te)
    {                
    }
}
