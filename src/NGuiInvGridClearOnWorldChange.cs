/*
 * Empties the grid on the same object when the world is unloaded. It subscribes to the game
 * manager's world-change event for its lifetime, and when the event passes a null world it refills
 * the grid with empty stacks.
 */
using UnityEngine;

public class NGuiInvGridClearOnWorldChange : MonoBehaviour
{
    protected void Awake()
    {
        GameManager.Instance.OnWorldChanged += new GameManager.OnWorldChangedEvent(OnWorldChanged);
    }

    protected void OnDestroy()
    {
        GameManager.Instance.OnWorldChanged -= new GameManager.OnWorldChangedEvent(OnWorldChanged);
    }

    private void OnWorldChanged(World _world)
    {
        if (_world != null)
        {
        }
        else
        {
            NGuiInvGrid invGrid = transform.GetComponent<NGuiInvGrid>();
            if (invGrid)
            {
                // Sized row times col, so every slot of the grid gets its own empty stack.
                invGrid.SetContent(ItemStack.CreateArray(invGrid.row * invGrid.col));
            }
        }
    }

}
