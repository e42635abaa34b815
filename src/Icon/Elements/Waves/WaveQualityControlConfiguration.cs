using System.Reflection;

namespace Icon.Elements.Waves;

/// <summary>
/// Read from a module's InputQC element. The data-portion and skewness limits that the
/// processing checks are in WaveProcessingConfiguration; no code reads a member of this one.
/// </summary>
[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveQualityControlConfiguration
{
}
