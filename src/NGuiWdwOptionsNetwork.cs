/*
 * A MonoBehaviour for the network options window that declares no members.
 */
using UnityEngine;

public class NGuiWdwOptionsNetwork : MonoBehaviour
{
}
