using UnityEngine;

public static class GameUtils
{
}
