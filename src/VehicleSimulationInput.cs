using UnityEngine;


public struct VehicleSimulationInput
{
    public float steering;
    public bool bAccelerate;
    public bool bReverse;
    public bool bBrake;
    public bool bWheelSpinForward;
    public Vector3 velocity;
    public bool bOnGround;

    public bool bHasData;   // true if we actually have data from the client; false if we just never received data for a frame (e.g. stale data reuse)
    public bool bIsIdle    // no input; used to detect if vehicle assumed to be idle
    {
        get { return !bAccelerate && !bReverse && !bBrake && steering == 0f; }
    }
}
