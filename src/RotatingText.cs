using UnityEngine;

public class RotatingText : MonoBehaviour {
    /// <summary>
    /// Unity creates components itself; put setup in Start, not here.
    /// </summary>
    public RotatingText() {
        
    }
	// Use this for initialization
	protected void Start () {
	
	}
	
	// Update is called once per frame
	protected void Update () {
	
	}

}
