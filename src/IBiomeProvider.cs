/// <summary>What the terrain and the decorator ask of the world's biomes at a point.</summary>
public interface IBiomeProvider
{
	BiomeDefinition GetBiomeAt(int _x, int _z, out float _intensity);

	int GetSubBiomeIdxAt(BiomeDefinition _bd, int _x, int _y, int _z, float _intensity);
}
