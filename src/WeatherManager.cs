using UnityEngine;

/// <summary>The world's weather; a new game starts from clear weather.</summary>
public class WeatherManager : MonoBehaviour
{
	public static bool bNewGame;

	public static void InitForNewGame()
	{
		bNewGame = true;
		Log.Out("WeatherManager: weather set for a new game");
	}
}
