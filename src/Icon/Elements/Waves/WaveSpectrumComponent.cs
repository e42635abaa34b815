using System;
using System.Reflection;

namespace Icon.Elements.Waves;

/// <summary>
/// One frequency bin; the directional values are null when the bin has no direction.
/// </summary>
[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveSpectrumComponent
{
    public double CentralFrequency_Hz { get; set; }
    public double Width_Hz { get; set; }
    public double SpectralDensity_M2pHz { get; set; }
    public double? DirectionFrom_deg { get; set; }
    public double? Spread_deg { get; set; }
    public double? ShapeFactor { get; set; }
    public double? FourierCosine1 { get; set; }
    public double? FourierSine1 { get; set; }
    public double? FourierCosine2 { get; set; }
    public double? FourierSine2 { get; set; }
    public double? FirstMoment { get; set; }
    public double? SecondMoment { get; set; }
    public double? FirstNormalizedMoment { get; set; }
    public double? SecondNormalizedMoment { get; set; }

    public bool Directional => DirectionFrom_deg != null && Spread_deg != null;

    /// <summary>
    /// The spread follows from the first moment as sqrt(2·(1 − m1)) radians, the relation that
    /// DirectionalSpectrum inverts into its cosine power.
    /// </summary>
    public void DeriveMissingParameters()
    {
        Spread_deg = Spread_deg ?? Math.Sqrt(2 * (1 - FirstMoment.Value)) * 180 / Math.PI;
    }
}
