namespace Pipeline
{
    /// <summary>
    /// A frequency-by-direction grid: Values are the frequencies with their widths in
    /// ValuesSnapshot, Weights the directions in degrees with their widths in WeightsSnapshot.
    /// </summary>
    public interface IWaveSource
    {
        double[] Values { get; }
        double[] ValuesSnapshot { get; }
        double[] Weights { get; }
        double[] WeightsSnapshot { get; }
        double Sample(int valueIndex, int weightIndex);
    }
}
