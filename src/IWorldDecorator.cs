/// <summary>Decorates a chunk once its terrain is made, reaching into its +X, +Z and +XZ neighbours.</summary>
public interface IWorldDecorator
{
	void DecorateChunkOverlapping(World _world, Chunk _chunk, Chunk _cXp1Z, Chunk _cXZp1, Chunk _cXp1Zp1, int _seed);
}
