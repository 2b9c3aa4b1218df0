/*
 * Plays one looping music clip that fades in during play and fades out in the menu. Start creates
 * and starts the AudioSource at a low volume. Each Update picks the fade direction from the game
 * state, steps bgvol, and sets the source volume to the music preference times bgvol. The source
 * is paused while that product is zero or less and resumed once it is positive. On a dedicated
 * server the first Update unloads the clip and destroys the object instead.
 */
using UnityEngine;

public class BackgroundMusicMono : SingletonMonoBehaviour<BackgroundMusicMono> {

	public AudioClip backgroundMusicClip;

	private BackgroundMusicState currentState;
	private bool bPlaying = false;
	private float bgvol = 0f;

	//	Use this for initialization
	protected void Start ()
	{
		// The overall volume preference is capped at 1 before it becomes the global listener
		// volume.
		AudioListener.volume = Mathf.Min (GamePrefs.GetFloat(EnumGamePrefs.OptionsOverallAudioVolumeLevel), 1f);

		gameObject.AddComponent <AudioSource>();
		GetComponent<AudioSource>().volume = 0.1f;
		bgvol = 0.1f;
		GetComponent<AudioSource>().clip = backgroundMusicClip;
		GetComponent<AudioSource>().loop = true;
		GetComponent<AudioSource>().Play();	

		currentState = BackgroundMusicState.FadeIn;

		// Moves to the first enabled listener found, so the music plays at the listener's
		// position.
		AudioListener[] listeners = FindObjectsOfType(typeof(AudioListener)) as AudioListener[];
		for(int i = 0; i < listeners.Length; i++)
		{
			if(listeners[i].enabled)
			{
				this.transform.position = listeners[i].transform.position;
				break;
			}
		}
	}
	
	//	Update is called once per frame
	protected void Update ()
	{
		GameState gs = (GameState)GameStats.GetInt(EnumGameStats.GameState);


		// Checked before any fading, so a server never adjusts or plays the source.
		if (GameManager.IsDedicatedServer)
		{
			Resources.UnloadAsset(backgroundMusicClip);
			UnityEngine.Object.Destroy(gameObject);
			
			return;
		}

		if (gs == GameState.Menu)
		{
			currentState= BackgroundMusicState.FadeOut;
		}
		else
		{
			currentState= BackgroundMusicState.FadeIn;
		}

		if (currentState == BackgroundMusicState.FadeIn)
		{
			// Rises 0.15 per second, e.g. from 0.1 to 0.3 in about 1.3 seconds; the check comes
			// before the step, so bgvol can end slightly above 0.3.
			if (bgvol <= 0.3f)
			{
				bgvol += 0.15f * Time.deltaTime;
			}
		}
		else if (currentState == BackgroundMusicState.FadeOut)
		{
			// Stops at zero, e.g. from 0.3 after 12 seconds.
			bgvol = Mathf.Max(0f, bgvol - 0.025f * Time.deltaTime);
		}
		
		GetComponent<AudioSource>().volume = GamePrefs.GetFloat(EnumGamePrefs.OptionsMusicVolumeLevel) * bgvol;
		if (GetComponent<AudioSource>().isPlaying)
		{
			if (GetComponent<AudioSource>().volume <= 0) 
			{
				// Returning here skips the resume check below for this frame.
				GetComponent<AudioSource>().Pause();
				return;
			}
		}
		if (!GetComponent<AudioSource>().isPlaying)
		{
			if (GetComponent<AudioSource>().volume > 0) 
			{
				GetComponent<AudioSource>().Play();
			}
		}			
	}

	private enum BackgroundMusicState
	{
		Full,
		FadeIn,
		FadeOut
	}

}
