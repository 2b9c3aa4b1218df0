/*
 * Forwards the UIInput's current value as "OnInput" to its grandparent object.
 */
using UnityEngine;

public class GameOptionRecursiveInputMono : MonoBehaviour
{

	protected void OnInput(string text)
	{
		transform.parent.parent.gameObject.SendMessage("OnInput", GetComponent<UIInput>().value, SendMessageOptions.RequireReceiver);
	}
}
