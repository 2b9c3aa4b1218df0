using System.Collections.Generic;

/// <summary>One item: its kind (type), how far it is worn, its quality, parts and attachments, and the attributes it has.</summary>
public class ItemValue
{
	/// <summary>No item: type 0.</summary>
	public static readonly ItemValue None = new ItemValue();

	public int type;

	public int UseTimes;

	public int MaxUseTimes;

	public int Quality;

	/// <summary>The item's own count, e.g. the rounds loaded in a gun.</summary>
	public int Meta;

	public byte SelectedAmmoTypeIndex;

	public ItemValue[] Parts = new ItemValue[0];

	public ItemValue[] Attachments = new ItemValue[0];

	public List<AttributeBase> Attributes = new List<AttributeBase>();

	public ItemValue()
	{
	}

	/// <summary>A new item of the type, unworn; an item made of parts gets an empty slot for each.</summary>
	public ItemValue(int _type, bool _bCreateDefaultParts)
	{
		type = _type;
		ItemClass itemClass = ItemClass.GetForId(_type);
		if (itemClass != null)
		{
			MaxUseTimes = itemClass.MaxUseTimes;
			Parts = new ItemValue[itemClass.HasParts ? ItemClass.cMaxParts : 0];
		}
	}

	public bool IsEmpty()
	{
		return type == 0;
	}

	public ItemValue Clone()
	{
		ItemValue copy = (ItemValue)MemberwiseClone();
		copy.Parts = System.Array.ConvertAll(Parts, p => p?.Clone());
		copy.Attachments = System.Array.ConvertAll(Attachments, a => a?.Clone());
		copy.Attributes = new List<AttributeBase>(Attributes);
		return copy;
	}

	/// <summary>The block this item places; air for an item that is no block.</summary>
	public BlockValue ToBlockValue()
	{
		return new BlockValue { type = type < Block.list.Length ? type : 0 };
	}

	public override bool Equals(object _obj)
	{
		return _obj is ItemValue other && other.type == type && other.UseTimes == UseTimes && other.Quality == Quality && other.Meta == Meta;
	}

	public override int GetHashCode()
	{
		return type;
	}

	/// <summary>The item's name, with its quality and wear where it has them.</summary>
	public override string ToString()
	{
		ItemClass itemClass = ItemClass.GetForId(type);
		return (itemClass == null ? type.ToString() : itemClass.Name) + (Quality > 0 ? " q" + Quality : "") + (MaxUseTimes > 0 ? " wear " + UseTimes + "/" + MaxUseTimes : "");
	}
}
