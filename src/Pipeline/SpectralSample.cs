/*
 * Holds heave, pitch and roll as nullable doubles. PointFilter checks pitch and roll against
 * RangeBounds and compares all three to detect repeats.
 */
namespace Pipeline
{
  public class SpectralSample
  {
    private double? _heave;

    private double? _pitch;

    private double? _roll;

    public double? Heave
    {
      get
      {
        return _heave;
      }
      set
      {
        _heave = value;
      }
    }

    public double? Pitch
    {
      get
      {
        return _pitch;
      }
      set
      {
        _pitch = value;
      }
    }

    public double? Roll
    {
      get
      {
        return _roll;
      }
      set
      {
        _roll = value;
      }
    }
  }
}
