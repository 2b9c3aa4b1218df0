/*
 * Loads every Texture2D under the Resources folder Skins when constructed and picks one as the
 * player skin. The index stored under the PlayerPrefs key skin.index is used if present, otherwise
 * a random one, and the result is then range-checked. Drawing only calls the base window, and the
 * update, open and close hooks do nothing.
 */
using System;

using UnityEngine;


public class GUIWindowEditPlayer : GUIWindow
{
    public static string ID = typeof(GUIWindowEditPlayer).Name;

    #region Members
    private UnityEngine.Object[] m_SkinList;
    private Texture2D m_PlayerSkin;
    private int skin_index;
    #endregion


	public GUIWindowEditPlayer() : base(ID, 450, 500, true)
    {
        m_SkinList = LoadSkinsList();
        //load previously selected skin
        if (PlayerPrefs.HasKey("skin.index"))
        {
            skin_index = PlayerPrefs.GetInt("skin.index");
        }
        else {
            // Integer Random.Range excludes its upper bound, so with 5 skins this gives 0 to 4.
            skin_index = UnityEngine.Random.Range(0, m_SkinList.Length); 
        }
        
        // A saved index may point outside the loaded skins, so it falls back to the first one.
        if (skin_index < 0 || skin_index >= m_SkinList.Length)
		{            
			skin_index = 0;
		}
		
		m_PlayerSkin = (Texture2D)m_SkinList[skin_index];
        // Point filtering keeps the skin's texels sharp instead of blending them when scaled.
        m_PlayerSkin.filterMode = FilterMode.Point;
    }
	
	public override void OnGUI(bool _inputActive)
	{            
        base.OnGUI(_inputActive);                 
	}
	
	public override void Update()
	{
	}
	
	public static UnityEngine.Object[] LoadSkinsList()
    {
        return Resources.LoadAll("Skins", typeof(Texture2D));
    }

    #region Public
    public override void OnOpen()
    {
    }
    public override void OnClose()
    {
    }
    #endregion    
}
