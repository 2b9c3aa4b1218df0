/// <summary>The game's bindable controls; an action may name the one that triggers it.</summary>
public enum EnumControls
{
	None
}
