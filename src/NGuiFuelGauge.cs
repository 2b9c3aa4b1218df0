/*
 * Turns this object about Z to a point between MinRotation and MaxRotation, from a fraction set
 * through CurrentPercentage once Awake has cached the transform.
 */
using UnityEngine;

public class NGuiFuelGauge : MonoBehaviour
{
    public float MinRotation;
    public float MaxRotation;

    protected Transform myTransform;
    protected float currentValue;
    protected float lastValue;

    public float CurrentPercentage
    {
        set
        {
           // Mathf.Lerp clamps the value to 0..1, so with 0 and 180, a value of 0.5 gives 90
           // degrees.
           if(myTransform!=null) myTransform.localRotation = Quaternion.Euler( new Vector3(0, 0, Mathf.Lerp(MinRotation, MaxRotation, value)) );
        }
    }

    public void Awake()
    {
        currentValue = 0;
        myTransform = transform;
    }
}
