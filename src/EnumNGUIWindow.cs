/// <summary>The NGUI windows of the scene; each is the NGUIWindowManager's child of the same name.</summary>
public enum EnumNGUIWindow
{
	TitleMenu,
	NewGame,
	OptionsSelect,
	OptionsAudio,
	OptionsControls,
	OptionsGraphics,
	OptionsNetwork,
	ConnectToServer,
	ServerPassword,
	EditEntity,
	Forge,
	Crafting,
	Bag,
	Toolbelt
}
