/// <summary>A block that may stand on a point of interest on the map, with its chance.</summary>
public class PoiMapBlock
{
	public BlockValue blockValue;

	public float prob;
}
