namespace Pipeline
{
  /// <summary>
  /// Default bounds are unbounded, so a default instance passes every value and leaves
  /// Tolerance_Seconds infinite.
  /// </summary>
  public class RangeBounds
  {
    /// <summary>
    /// An infinite Tolerance_Seconds means no time parameter; any finite value is read as seconds.
    /// </summary>
    public double Tolerance_Seconds { get; set; } = double.PositiveInfinity;

    public double MinPitch { get; set; } = double.NegativeInfinity;

    public double MaxPitch { get; set; } = double.PositiveInfinity;

    public double MinRoll { get; set; } = double.NegativeInfinity;

    public double MaxRoll { get; set; } = double.PositiveInfinity;
  }
}
