/// <summary>One row of the skill list: its bindings give the skill's name and level and whether it is selected.</summary>
public class XUiC_SkillEntry : XUiController
{
	public Skill Skill;

	public bool IsSelected;

	public override bool GetBindingValue(ref string value, BindingItem binding)
	{
		if (binding.FieldName == "selected")
		{
			value = IsSelected.ToString();
			return true;
		}
		return GetSkillValue(Skill, binding.FieldName, ref value);
	}

	/// <summary>The bindings "skillname" and "skilllevel" of a skill, empty for none.</summary>
	public static bool GetSkillValue(Skill _skill, string _fieldName, ref string _value)
	{
		switch (_fieldName)
		{
			case "skillname":
				_value = _skill == null ? "" : _skill.Name;
				return true;
			case "skilllevel":
				_value = _skill == null ? "" : _skill.Level.ToString();
				return true;
		}
		return false;
	}
}
