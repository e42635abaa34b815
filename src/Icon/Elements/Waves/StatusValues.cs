using System;
using App.Recording;
using Icon.Elements.Common;

namespace Icon.Elements.Waves;

/// <summary>
/// The status texts of Pipeline.SeriesProcessor. Active is a passed check, Suspended a failed one
/// and Created one not decided yet.
/// </summary>
public static class StatusValues
{
    /// <summary>
    /// Each member builds a new StatusValue on every read, so callers never share one instance.
    /// </summary>
    static StatusValue Make(Stage level, string value, string shortValue) => new StatusValue { Level = level, Value = value, ShortValue = shortValue };

    public static StatusValue SkewnessCriteriaUnknown => Make(Stage.Created, "Skewness not checked yet", "Unknown");
    public static StatusValue SkewnessCriteria(bool met) => met ? Make(Stage.Active, "Skewness within limits", "OK") : Make(Stage.Suspended, "Skewness outside limits", "Failed");

    /// <summary>
    /// P0 formats the portion as a whole percentage in the current culture, so 0.75 prints as 75
    /// percent.
    /// </summary>
    public static StatusValue SufficientDataRequired(double minDataPortion) => Make(Stage.Created, $"At least {minDataPortion:P0} valid values required", "Unknown");
    public static StatusValue SufficientDataNow(bool sufficient, string detail) => Make(sufficient ? Stage.Active : Stage.Suspended, detail, sufficient ? "OK" : "Insufficient");

    public static StatusValue GapsUnknown => Make(Stage.Created, "Gaps not checked yet", "Unknown");
    public static StatusValue NoGaps => Make(Stage.Active, "Gaps filled", "OK");
    /// <summary>
    /// Gap lengths are printed with default double formatting, without rounding.
    /// </summary>
    public static StatusValue GapLongerThanMax(double gap_s, double max_s) => Make(Stage.Suspended, $"Gap of {gap_s} s is longer than {max_s} s", "Gap");
    public static StatusValue InputDataNoValues => Make(Stage.Suspended, "No valid values", "No data");
    public static StatusValue InputDataInsufficient => Make(Stage.Suspended, "Too few valid values", "Insufficient");

    public static StatusValue DataFrequencyUnknown => Make(Stage.Created, "Data frequency not known yet", "Unknown");
    public static StatusValue DataFrequencyTooFewValues => Make(Stage.Suspended, "Too few values to detect the data frequency", "Unknown");
    public static StatusValue DataFrequencyConfigured(double frequency_Hz) => Make(Stage.Active, $"Data frequency configured: {frequency_Hz} Hz", $"{frequency_Hz} Hz");
    /// <summary>
    /// The short text is computed from the interval, not from frequency_Hz. An interval of 0.5 s
    /// shows 2 Hz whatever frequency was passed.
    /// </summary>
    public static StatusValue DataFrequencyDetected(double frequency_Hz, TimeSpan interval) => Make(Stage.Active, $"Data frequency detected: {frequency_Hz:0.##} Hz, sample interval {interval.TotalSeconds} s", $"{1 / interval.TotalSeconds:0.##} Hz");
    public static StatusValue DataFrequencyUnsupported(double frequency_Hz) => Make(Stage.Suspended, $"Data frequency {frequency_Hz:0.##} Hz is not supported", "Unsupported");
}
