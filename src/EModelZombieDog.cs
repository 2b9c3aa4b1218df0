/*
 * Uses the model parent's first child as this dog's model transform.
 */
using UnityEngine;

public class EModelZombieDog : EModelStandard
{
    public override Transform GetModelTransform()
    {
        return modelTransformParent.GetChild(0);
    }
}
