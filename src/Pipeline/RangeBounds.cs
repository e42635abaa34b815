namespace Pipeline
{
  /// <summary>
  /// Default bounds are unbounded, so a default instance passes every value and leaves Reference
  /// infinite.
  /// </summary>
  public class RangeBounds
  {
    /// <summary>
    /// An infinite Reference means no time parameter; any finite value is read as seconds.
    /// </summary>
    public double Reference { get; set; } = double.PositiveInfinity;

    public double LowerFirst { get; set; } = double.NegativeInfinity;

    public double UpperFirst { get; set; } = double.PositiveInfinity;

    public double LowerSecond { get; set; } = double.NegativeInfinity;

    public double UpperSecond { get; set; } = double.PositiveInfinity;
  }
}
