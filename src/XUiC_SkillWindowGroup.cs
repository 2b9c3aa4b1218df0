/*
 * Keeps the info window showing the skill chosen in the skill list: a press on any skill entry
 * marks the group dirty, and the next Update copies the list's SelectedSkill into the info window.
 */
using System;
using UnityEngine;

public class XUiC_SkillWindowGroup : XUiController
{
	public override void Init()
	{
		base.Init();
		this._skillsList = (XUiC_SkillList)base.GetChildByType<XUiC_SkillList>();
		this._infoWindow = (XUiC_SkillInfoWindow)base.GetChildByType<XUiC_SkillInfoWindow>();
		XUiController[] childrenByType = base.GetChildrenByType<XUiC_SkillEntry>();
		this._skills = new XUiC_SkillEntry[childrenByType.Length];
		for (int i = 0; i < childrenByType.Length; i++) {
			this._skills [i] = (XUiC_SkillEntry)childrenByType [i];
			this._skills [i].OnPress += new XUiEvent_OnPressEventHandler (this.Child_OnPress);
		}
	}

	private void Child_OnPress(XUiController _sender, System.EventArgs _e)
	{
		this.IsDirty = true;
	}

	public override void Update(float _dt)
	{
		base.Update(_dt);
		// Reading the selection here rather than in the press handler means the list's own press
		// handler has already run.
		if (this.IsDirty) {
			if (this._infoWindow != null) {
				this._infoWindow.CurrentSkill = this._skillsList.SelectedSkill;
			}
			this.IsDirty = false;
		}
	}

	private XUiC_SkillEntry[] _skills;
	private XUiC_SkillInfoWindow _infoWindow;
	private XUiC_SkillList _skillsList;
}
