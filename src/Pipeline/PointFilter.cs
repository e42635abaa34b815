using System;
using Icon.Elements.Common;

namespace Pipeline
{
  /// <summary>
  /// Passes samples whose pitch and roll fall inside the two configured ranges; the heave only
  /// counts for repeats.
  /// </summary>
  public class PointFilter : App.Recording.StableValueFilter<SpectralSample>
  {
    private readonly RangeBounds _bounds;

    public PointFilter(RangeBounds bounds)
    {
      _bounds = bounds;
    }

    protected override TimeSpan? Tolerance
    {
      get
      {
        // Infinity in either direction disables the time parameter instead of throwing in
        // FromSeconds.
        if (double.IsInfinity(_bounds.Tolerance_Seconds))
        {
          return null;
        }
        else
        {
          return TimeSpan.FromSeconds(_bounds.Tolerance_Seconds);
        }
      }
    }

    protected override Point<SpectralSample> MakePoint(DateTimeOffset timestamp)
    {
      return new Point<SpectralSample>(timestamp);
    }

    protected override bool IsValid(SpectralSample sample)
    {
      // A null Pitch or Roll makes every comparison false, so such samples are out of
      // range.
      return sample.Pitch >= _bounds.MinPitch && sample.Pitch <= _bounds.MaxPitch && sample.Roll >= _bounds.MinRoll && sample.Roll <= _bounds.MaxRoll;
    }

    protected override bool AreEquivalent(SpectralSample first, SpectralSample sample)
    {
      // Two nulls in the same field compare equal, so samples missing the same values count as
      // repeats.
      return first.Pitch == sample.Pitch && first.Roll == sample.Roll && first.Heave == sample.Heave;
    }
  }
}
