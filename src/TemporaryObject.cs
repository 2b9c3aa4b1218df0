/*
 * Destroys its game object life seconds after Start (2 by default) and sets isDestroyed when
 * destroyed.
 */
using System;

using UnityEngine;

public class TemporaryObject : MonoBehaviour {

	public bool isDestroyed = false;

	public float life = 2f;

	//	Use this for initialization
	protected void Start ()
	{
		UnityEngine.Object.Destroy(gameObject, life);
	}

	private void OnDestroy ()
	{
		this.isDestroyed = true;
	}
}
