using UMA;

/// <summary>A model built by UMA: its avatar data, whose rebuilds the character sheet follows.</summary>
public class EModelUMA : EModelStandard
{
	public UMAData umaData;

	protected override void Awake()
	{
		base.Awake();
		umaData = GetComponentInChildren<UMAData>();
	}

	public void AddOnCharacterUpdatedListener(XUiC_CharacterFrameWindow _window)
	{
		umaData.OnCharacterUpdated += _window.umaData_OnCharacterUpdated;
	}

	public void RemoveOnCharacterUpdatedListener(XUiC_CharacterFrameWindow _window)
	{
		umaData.OnCharacterUpdated -= _window.umaData_OnCharacterUpdated;
	}
}
