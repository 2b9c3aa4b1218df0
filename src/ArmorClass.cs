/// <summary>
/// Holds a ten-slot absorption array and a minimum degradation modifier that starts at 1.
/// </summary>
public class ArmorClass {
	public float[] Absorbtion;

	public float DegradationModifierMin ;

	public ArmorClass() {
		Absorbtion = new float[10];

		DegradationModifierMin = 1.0F;
	}
}
