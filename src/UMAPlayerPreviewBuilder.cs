/// <summary>Builds the player's avatar for a preview.</summary>
public class UMAPlayerPreviewBuilder
{
}
