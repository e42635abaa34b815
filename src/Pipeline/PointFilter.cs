using System;
using Icon.Elements.Common;

namespace Pipeline
{
  /// <summary>
  /// Passes samples whose second and third values fall inside the two configured ranges; the first
  /// value only counts for repeats.
  /// </summary>
  public class PointFilter : App.Recording.StableValueFilter<SpectralSample>
  {
    private readonly RangeBounds _narrower;

    public PointFilter(RangeBounds narrower)
    {
      _narrower = narrower;
    }

    protected override TimeSpan? Tolerance
    {
      get
      {
        // Infinity in either direction disables the time parameter instead of throwing in
        // FromSeconds.
        if (double.IsInfinity(_narrower.Reference))
        {
          return null;
        }
        else
        {
          return TimeSpan.FromSeconds(_narrower.Reference);
        }
      }
    }

    protected override Point<SpectralSample> MakePoint(DateTimeOffset timestamp)
    {
      return new Point<SpectralSample>(timestamp);
    }

    protected override bool IsValid(SpectralSample convertedPoint)
    {
      // A null SecondValue or ThirdValue makes every comparison false, so such samples are out of
      // range.
      return convertedPoint.SecondValue >= _narrower.LowerFirst && convertedPoint.SecondValue <= _narrower.UpperFirst && convertedPoint.ThirdValue >= _narrower.LowerSecond && convertedPoint.ThirdValue <= _narrower.UpperSecond;
    }

    protected override bool AreEquivalent(SpectralSample convertedPoint, SpectralSample prevConvertedPoint)
    {
      // Two nulls in the same field compare equal, so samples missing the same values count as
      // repeats.
      return convertedPoint.SecondValue == prevConvertedPoint.SecondValue && convertedPoint.ThirdValue == prevConvertedPoint.ThirdValue && convertedPoint.FirstValue == prevConvertedPoint.FirstValue;
    }
  }
}
