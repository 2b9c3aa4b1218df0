/// <summary>Told when a tile entity it watches changes; _dataObject carries the change's flags.</summary>
public interface ITileEntityChangedListener
{
	void OnTileEntityChanged(TileEntity _te, int _dataObject);
}
