using UnityEngine;

/// <summary>The list of saved worlds in the new-game window.</summary>
public class NGuiListWorlds : MonoBehaviour
{
}
