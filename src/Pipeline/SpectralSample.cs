namespace Pipeline
{
  /// <summary>
  /// Each value may be null when not available; filters treat nulls as out of range.
  /// </summary>
  public class SpectralSample
  {
    private double? _firstValue;

    private double? _secondValue;

    private double? _thirdValue;

    public double? FirstValue
    {
      get
      {
        return _firstValue;
      }
      set
      {
        _firstValue = value;
      }
    }

    public double? SecondValue
    {
      get
      {
        return _secondValue;
      }
      set
      {
        _secondValue = value;
      }
    }

    public double? ThirdValue
    {
      get
      {
        return _thirdValue;
      }
      set
      {
        _thirdValue = value;
      }
    }
  }
}
