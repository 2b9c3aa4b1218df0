/// <summary>
/// The smallest version until issue 13 joins RandomWorldGenerator (then this folder goes): the
/// generator's curve smoother and biome provider, as the cave tunnels call them.
/// </summary>
public class RandomWorldGenerator
{
	public static RandomWorldGenerator Instance = new RandomWorldGenerator();

	public Bezier Bezier = new Bezier();

	public BiomeGeneratorFromBiomeCellData biomeProvider;
}
