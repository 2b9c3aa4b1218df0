/// <summary>The densities the terrain mesher reads: positive is air, negative is solid ground.</summary>
public static class MarchingCubes
{
	public static sbyte DensityAir = sbyte.MaxValue;

	public static sbyte DensityTerrain = sbyte.MinValue;
}
