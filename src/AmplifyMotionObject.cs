/*
 * Concrete motion object component that adds a menu entry and has no behavior of its own.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/Amplify Motion Object")]
public class AmplifyMotionObject : AmplifyMotionObjectBase
{

}
