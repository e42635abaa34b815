using System.Reflection;

namespace Icon.Elements.Waves;

/// <summary>
/// Settings of the spike filter (Pipeline.PointProcessor): an elevation that differs from the
/// mean of the previous BufferSize values (at most Timeout_Seconds old) by less than
/// LowerLimit_m or more than UpperLimit_m is replaced by a gap.
/// </summary>
[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveSpikeFilterConfiguration
{
    public int BufferSize { get; set; } = 10;

    public double Timeout_Seconds { get; set; } = 10;

    public double LowerLimit_m { get; set; } = -5;

    public double UpperLimit_m { get; set; } = 5;

    /// <summary>
    /// File that removed spikes are written to; none when empty.
    /// </summary>
    public string LogFile { get; set; }
}
