/// <summary>The world's sounds; there is no audio here, so each goes to the log.</summary>
public class AudioManager
{
	private int lastId;

	/// <summary>Plays a sound once at the entity, heard only here; returns the sound's id.</summary>
	public int PlayLocalOneShot(int _entityId, string _sound)
	{
		Log.Out("Sound {0} at entity {1}", _sound, _entityId);
		return ++lastId;
	}
}
