/*
 * A window view that adds a UIPanel and fades it in. On open, alpha starts at 0; after ShowDelay
 * (0.1 s) it blends toward 1 over FadeTime (0.05 s). On close, alpha drops to 0 at once. The
 * parent transform comes either from "XUi/" plus Anchor or, through the "panel" attribute, from a
 * named child of XUi/StackPanels.
 */
using UnityEngine;

public class XUiV_Window : XUiView
{
    private string anchor;
    public UIPanel Panel;
    private float fTargetAlpha;
    private float fAlphaTransitionElapsed;
    private float fShowDelayElapsed;
    private float FadeTime = 0.05f;
    private float ShowDelay = 0.1f;

    public XUiV_Window(string _id)
        : base(_id)
    {
        
    }

    public string Anchor
    {
        get
        {
            return this.anchor;
        }
        set
		{
			this.anchor = value;
			// Marks the view dirty so UpdateData reattaches it under the new anchor.
			this.isDirty = true;
		}
	}

	public override void InitView()
	{
		base.InitView();
		this.Panel = base.uiTransform.gameObject.AddComponent<UIPanel>();
		this.Panel.depth = this.Depth + 1;
		this.Panel.alpha = 0f;
	}

	/// <summary>
	/// The first call resolves the root from Anchor and delegates to the base. Later calls reparent
	/// the transform, ask any UITable on the root to reposition, and reset layer, scale and local
	/// position.
	/// </summary>
	protected override void setRootNode()
	{
		if (this.rootNode == null)
		{
			this.rootNode = GameObject.Find("XUi/" + this.Anchor).transform;
			base.setRootNode();
			return;
		}
		if (this.uiTransform != null)
		{
			this.uiTransform.parent = this.rootNode;
			if (this.rootNode.GetComponent<UITable>() != null)
			{
				this.rootNode.GetComponent<UITable>().repositionNow = true;
			}
			this.IsVisible = true;
			base.uiTransform.gameObject.layer = 12;
			this.uiTransform.localScale = Vector3.one;
			this.uiTransform.localPosition = new Vector3((float)this.position.x, (float)this.position.y, 0f);
		}
	}

	/// <summary>
	/// The elapsed time is clamped to FadeTime, so the blend factor never exceeds 1. Example with
	/// 0.02 s frames after the delay: the factors are 0, 0.4 and 0.8, giving alpha 0, 0.4 and 0.88,
	/// and then 1, which puts alpha exactly on target.
	/// </summary>
	public override void Update(float _dt)
	{
		base.Update(_dt);
		if (this.fShowDelayElapsed < this.ShowDelay)
		{
			this.fShowDelayElapsed += _dt;
		}
		if (this.fShowDelayElapsed >= this.ShowDelay)
		{
			if (this.fAlphaTransitionElapsed > this.FadeTime)
			{
				this.fAlphaTransitionElapsed = this.FadeTime;
			}
			this.Panel.alpha = Mathf.Lerp(this.Panel.alpha, this.fTargetAlpha, this.fAlphaTransitionElapsed / this.FadeTime);
			this.fAlphaTransitionElapsed += _dt;
		}
	}

	/// <summary>
	/// Reattaches to the root only when the transform exists, refreshes the panel, and clears the
	/// dirty flag set by Anchor.
	/// </summary>
	public override void UpdateData()
	{
		if (this.uiTransform != null)
		{
			this.setRootNode();
		}
		base.UpdateData();
		this.Panel.SetDirty();
		this.isDirty = false;
	}

	/// <summary>
	/// The base class gets the first chance at each attribute. "panel" with an empty value still
	/// counts as handled but leaves the root unset.
	/// </summary>
	public override bool ParseAttribute(string attribute, string value, XUiController _parent)
	{
		if (!base.ParseAttribute(attribute, value, _parent))
		{
			if (attribute == "panel") {
				Transform stackPanels = GameObject.Find("XUi/StackPanels").transform;
				if (value != string.Empty)
				{
					this.rootNode = stackPanels.FindInChilds(value);
				}
				return true;
			}
            if (attribute == "anchor") { this.Anchor = value; return true; }
            return false;
        }
        return true;
    }



    public override void OnOpen()
    {
        base.OnOpen();
        this.Panel.alpha = 0f;
        this.fTargetAlpha = 1f;
        this.fAlphaTransitionElapsed = 0f;
        this.fShowDelayElapsed = 0f;
    }

    /// <summary>
    /// Setting both timers to their limits makes Update hold alpha at the target of 0 from the
    /// first frame.
    /// </summary>
    public override void OnClose()
    {
        base.OnClose();
        this.Panel.alpha = 0f;
        this.fTargetAlpha = 0f;
        this.fAlphaTransitionElapsed = this.FadeTime;
        this.fShowDelayElapsed = this.ShowDelay;
    }

}
