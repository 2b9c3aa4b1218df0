/// <summary>A light's intensity, 0 to 1 (times 4 in the light).</summary>
public class AttributeLightIntensity : AttributeBase
{
}
