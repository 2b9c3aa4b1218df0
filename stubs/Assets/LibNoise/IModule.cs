// LibNoise stand-in: a noise module gives a value at a point in space.
namespace LibNoise
{
	public interface IModule
	{
		double GetValue(double x, double y, double z);
	}
}
