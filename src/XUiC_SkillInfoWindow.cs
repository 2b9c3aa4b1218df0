/// <summary>Shows the chosen skill: its bindings give the skill's name and level.</summary>
public class XUiC_SkillInfoWindow : XUiController
{
	private Skill currentSkill;

	public Skill CurrentSkill
	{
		get { return currentSkill; }
		set
		{
			currentSkill = value;
			RefreshBindings(false);
		}
	}

	public override bool GetBindingValue(ref string value, BindingItem binding)
	{
		return XUiC_SkillEntry.GetSkillValue(currentSkill, binding.FieldName, ref value);
	}
}
