using System.Reflection;

namespace Icon.Elements.Waves;

/// <summary>
/// Settings read by Pipeline.SeriesProcessor. Portions are fractions, so 0.9 means 90%.
/// </summary>
[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveProcessingConfiguration
{
    /// <summary>
    /// Null lets the rate be detected from the timestamps.
    /// </summary>
    public double? InputDataFrequency_Hz { get; set; }

    public double OutputInterval_Seconds { get; set; } = 60;

    public double ProcessingPeriod_Minutes { get; set; } = 20;

    public bool SkipBufferedOutput { get; set; }

    public double MinDataPortion { get; set; } = 0.9;

    public double MinSkewness { get; set; } = -1;

    public double MaxSkewness { get; set; } = 1;

    public bool OutputBlankRecords { get; set; }

    public bool EnableTideFilter { get; set; }

    public double DeterministicMaxInfillGap_Seconds { get; set; } = 2;

    public double SpectralMaxInfillGap_Seconds { get; set; } = 2;

    public double SpectrumBinWidth_Hz { get; set; } = 0.005;

    public double SpectrumMaxFrequency_Hz { get; set; } = 1;

    public double WindowFunctionPortion { get; set; } = 0.1;
}
