/*
 * Shows the player's skills as a paged list, sorted by name and narrowed by a text filter. OnOpen
 * loads the skills, sets the page count and fills the entries. Filter edits, page changes and
 * presses all end in RefreshSkills, which rebuilds the filtered list and writes one skill into
 * each entry from the current page offset. The selection is kept as a skill, and entries are
 * highlighted by matching its Id, so it outlasts paging and filtering.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class XUiC_SkillList : XUiController
{
	/// <summary>
	/// Unmarks the previous entry and marks the new one, so a non-null value is needed;
	/// SelectedSkill changes only when the entry holds a skill.
	/// </summary>
	public XUiC_SkillEntry SelectedEntry
	{
		get { return this.selectedEntry; }
		set {
			if (this.selectedEntry != null) {
				this.selectedEntry.IsSelected = false;
			}
			this.selectedEntry = value;
			this.selectedEntry.IsSelected = true;
			if (this.selectedEntry.Skill != null) {
				this.SelectedSkill = this.selectedEntry.Skill;
			}
		}
	}

	public override void Init()
	{
		base.Init();
		this.entries = base.GetChildrenByType<XUiC_SkillEntry>();
		this._paging = (XUiC_Paging)this.parent.GetChildByType<XUiC_Paging>();
		this._paging.LastPageNumber = 0;
		this._paging.OnPageChanged += new XUiEvent_PageChangedEventHandler(this.Paging_OnPageChanged);
		this._filter = (XUiC_TextInput)this.parent.GetChildByType<XUiC_TextInput>();
		if (this._filter != null) {
			this._filter.OnChangeHandler += new XUiEvent_InputOnSubmitEventHandler(this.Filter_OnChangeHandler);
			this._filter.Text = string.Empty;
		}
		for (int i = 0; i < this.entries.Length; i++) {
			this.entries[i].OnPress += new XUiEvent_OnPressEventHandler(this.Entry_OnPress);
			this.entries[i].OnScroll += new XUiEvent_OnScrollEventHandler(this.Entry_OnScroll);
		}
	}

	private void Entry_OnPress(XUiController _sender, System.EventArgs _e)
	{
		this.SelectedEntry = (XUiC_SkillEntry)_sender;
		// Redraws the current page so the highlight moves from the old entry to the pressed one.
		this.RefreshSkills(this.entries.Length * this._paging.CurrentPageNumber);
	}

	private void Filter_OnChangeHandler(XUiController _sender, string _text)
	{
		this.filter = this._filter.Text.ToLower();
		// A new filter starts again from the first page, whose last page follows the filtered count.
		this._paging.LastPageNumber = Math.Max(0, (this._skillsCache.Count(this.SkillAllowed) - 1) / this.entries.Length);
		this._paging.Reset();
		this.RefreshSkills(this.entries.Length * this._paging.CurrentPageNumber);
	}

	private void Paging_OnPageChanged()
	{
		this.RefreshSkills(this.entries.Length * this._paging.CurrentPageNumber);
	}

	private void Entry_OnScroll(XUiController _sender, OnScrollEventArgs _e)
	{
		// A zero delta also pages up.
		if (_e.Delta > 0f) {
			this.OnScrollDown(this, new System.EventArgs());
		} else {
			this.OnScrollUp(this, new System.EventArgs());
		}
	}

	private void OnScrollDown(XUiController _sender, System.EventArgs _e)
	{
		this._paging.PageDown();
	}

	private void OnScrollUp(XUiController _sender, System.EventArgs _e)
	{
		this._paging.PageUp();
	}

	/// <summary>
	/// _startEntryIdx is entries.Length times the page number; with 10 entries on page 2 it is 20,
	/// so entry i shows sorted skill 20 + i.
	/// </summary>
	private void RefreshSkills(int _startEntryIdx)
	{
		var skills = this._skillsCache.Where(this.SkillAllowed).OrderBy(s => s.Name).ToList();
		for (int i = 0; i < this.entries.Length; i++) {
			XUiC_SkillEntry entry = (XUiC_SkillEntry)this.entries[i];
			// An entry whose skill Id is not in Skills.AllSkills is left unchanged, because the
			// clearing branch below only covers indices past the end of the list.
			if (i < this.entries.Length && i + _startEntryIdx < skills.Count) {
				if (Skills.AllSkills.ContainsKey(skills[i + _startEntryIdx].Id)) {
					// With nothing selected yet, the first entry shown becomes the selection and
					// is pushed to the group's info window.
					if (this.SelectedEntry == null && i == 0) {
						this.SelectedEntry = entry;
					}
					entry.Skill = skills[i + _startEntryIdx];
					if (this.SelectedSkill == null && i == 0) {
						this.SelectedSkill = skills[i + _startEntryIdx];
						XUiC_SkillInfoWindow infoWindow = (XUiC_SkillInfoWindow)this.windowGroup.Controller.GetChildByType<XUiC_SkillInfoWindow>();
						infoWindow.CurrentSkill = this.SelectedEntry.Skill;
						this.SelectedSkill = this.SelectedEntry.Skill;
					}
					if (this.SelectedSkill != null) {
						entry.IsSelected = (entry.Skill.Id == this.SelectedSkill.Id);
						entry.RefreshBindings(false);
					} else {
						entry.IsSelected = false;
						entry.RefreshBindings(false);
					}
					continue;
				}
			}
			// Entries past the end of the filtered list are emptied and unhighlighted.
			if (i + _startEntryIdx >= skills.Count && i < this.entries.Length) {
				entry.Skill = null;
				entry.IsSelected = false;
				entry.RefreshBindings(false);
			}
		}
		this.RefreshBindings(false);
	}

	public override void OnOpen()
	{
		base.OnOpen();
		// Reloaded from the local player on each open, while the current page number is kept.
		this._skillsCache = XUiM_Player.GetPlayer(-1).Skills.GetAllSkills();
		// Pages of the filtered skills; e.g. 25 skills over 10 entries give pages 0 to 2, 20 give 0 to 1.
		this._paging.LastPageNumber = Math.Max(0, (this._skillsCache.Count(this.SkillAllowed) - 1) / this.entries.Length);
		this.RefreshSkills(this.entries.Length * this._paging.CurrentPageNumber);
	}

	private bool SkillAllowed(Skill _s)
	{
		// The filter is stored lowercased, so matching ignores case; an empty filter matches every
		// skill.
		return _s.Name.ToLower().Contains(this.filter);
	}

	private List<Skill> _skillsCache = new List<Skill>();
	public Skill SelectedSkill;
	private XUiController[] entries;
	private string filter = string.Empty;
	private XUiC_Paging _paging;
	private XUiC_TextInput _filter;
	private XUiC_SkillEntry selectedEntry;
}
