/*
 * Pages a sibling grid when clicked. Awake takes the first child of the same parent that carries
 * an NGuiInvGrid, and each click moves that grid's page by PageAdd, which may be negative.
 */
using UnityEngine;

public class NGuiInvGridPageButton : MonoBehaviour
{

    public int PageAdd;
    private NGuiInvGrid paginate;

    protected void Awake()
    {
        for (int i = 0; i < transform.parent.childCount; i++) 
        {
            Transform sibling = transform.parent.GetChild(i);
            paginate = sibling.GetComponent<NGuiInvGrid>();
            if (paginate != null)
            {
                break;
            }
        }
    }

    protected void OnClick()
    {
        if (paginate)
        {
            paginate.SetPage(paginate.GetPage() + PageAdd);
        }
    }
}
