// NGUI stand-in: a table; repositionNow asks it to lay its children out again.
using UnityEngine;

public class UITable : MonoBehaviour
{
	public bool repositionNow;
}
