/*
 * Lists the profile names reported by ProfileSDF and selects the current profile. Enabling,
 * UpdateList and SetProfile all rebuild the list the same way; SetProfile does not use the name
 * passed to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGuiListProfiles : NGuiList
{
    public NGuiListProfiles()
    {

    }

    public void SetProfile(string _profile)
    {
        this.updateProfileNameList();
    }

    #region event handler

    protected override void Awake()
    {
        base.Awake();
    }

    protected void OnEnable()
    {
        this.updateProfileNameList();
    }

    public void UpdateList()
    {
        this.updateProfileNameList();
    }

    #endregion

    #region method

    protected virtual void updateProfileNameList()
    {
        List<NGuiListItem> items = new List<NGuiListItem>();
        ProfileSDF profileSDF = new ProfileSDF();
        string currentProfileName = profileSDF.GetSelectedProfile();
        string[] profilenames = profileSDF.GetProfiles();

        // Stays -1 when the current profile is not among the names, and -1 is passed to Select.
        int idx = -1;
        for (int i = 0; i < profilenames.Length; i++)
        {
            items.Add(new NGuiListItem(profilenames[i], Color.white));
            if (currentProfileName == profilenames[i])
                idx = i;
        }
        SetContent(items.ToArray());
        Select(idx);
    }

    #endregion
}
