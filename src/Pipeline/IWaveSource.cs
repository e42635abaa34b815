namespace Pipeline
{
    /// <summary>
    /// A frequency-by-direction grid: the frequencies with their widths, and the directions in
    /// degrees with their widths.
    /// </summary>
    public interface IWaveSource
    {
        double[] Frequencies { get; }
        double[] FrequencyWidths { get; }
        double[] Directions { get; }
        double[] DirectionWidths { get; }
        double Sample(int frequencyIndex, int directionIndex);
    }
}
