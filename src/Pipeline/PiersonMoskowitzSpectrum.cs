/*
 * Models a Pierson-Moskowitz spectrum over frequency in hertz, with Alpha and Beta acting on
 * angular frequency. The factories build the parameters from a significant height and a peak
 * period, and the two properties recover those values. A second, generic class of the same name
 * only stores a dataflow target block that a subclass sets.
 */
using System;
using Icon.Elements.Waves;
using Newtonsoft.Json ;

namespace Pipeline
{
  public sealed class PiersonMoskowitzSpectrum
  {
    private PiersonMoskowitzParameters _params;
    private const double _gravity = 9.81;

    public PiersonMoskowitzParameters Parameters
    {
      get
      {
        return _params;
      }
      private set
      {
        _params = value;
      }
    }

    public PiersonMoskowitzSpectrum(PiersonMoskowitzParameters @params)
    {
      Parameters = @params;
    }

    public double Evaluate(double frequency)
    {
      // Alpha and Beta apply to angular frequency. The leading 2π converts the density per rad/s
      // into density per Hz.
      double omega = 2 * Math.PI * frequency;
      return 2 * Math.PI * (Parameters.Alpha / Math.Pow(omega, 5)) * Math.Exp(-Parameters.Beta/Math.Pow(omega, 4));
    }

    public double SignificantHeight
    {
      get
      {
        // The ω-integral of Alpha·ω⁻⁵·exp(-Beta/ω⁴) is Alpha/(4·Beta), so 4·√m0 becomes
        // 2·√(Alpha/Beta).
        return 2 * Math.Sqrt(Parameters.Alpha/Parameters.Beta);
      }
    }

    public double PeakPeriod
    {
      get
      {
        // The density peaks where ω⁴ = 0.8·Beta, and the period is 2π over that ω.
        return (2 * Math.PI) / Math.Pow((0.8 * Parameters.Beta), 0.25);
      }
    }

    public static PiersonMoskowitzSpectrum FromFrequencyAndHeight(double Hmo, double Tp)
    {
      // Beta = 1.25·(2π/Tp)⁴ = 20π⁴/Tp⁴, so the spectrum peaks at the Tp passed in.
      double beta = 20 * Math.Pow(Math.PI, 4)/Math.Pow(Tp, 4);
      return FromFrequencyAndBeta(Hmo, beta);
    }

    /// <summary>
    /// Computes the same beta as FromFrequencyAndHeight, so the two factories give equal results.
    /// </summary>
    public static PiersonMoskowitzSpectrum FromFrequencyAndPeriod(double Hmo, double Tp)
    {
      double beta = 20 * Math.Pow(Math.PI, 4) / Math.Pow(Tp, 4);
      return FromFrequencyAndBeta(Hmo, beta);
    }

    public static PiersonMoskowitzSpectrum FromFrequencyAndBeta(double Hmo, double beta)
    {
      // Inverts SignificantHeight: Hmo = 2·√(alpha/beta) gives alpha = beta·Hmo²/4. Example: Tp =
      // 10 s gives beta ≈ 0.1948, and PeakPeriod returns 10. With Hmo = 2, alpha ≈ 0.1948.
      double alpha = (beta * Hmo * Hmo) / 4;
      return new PiersonMoskowitzSpectrum
      (new PiersonMoskowitzParameters()
      {
        Alpha = alpha,
        Beta = beta
      });
    }
  }
}

namespace Pipeline
{
  /// <summary>
  /// Base of a parameter output that takes its points through one target block, which the
  /// derived class sets.
  /// </summary>
  public abstract class PiersonMoskowitzSpectrum<T>
  {
    /// <summary>
    /// Stays null until a derived class calls SetTarget, so GetTarget returns null before then.
    /// </summary>
    private System.Threading.Tasks.Dataflow.ITargetBlock<Icon.Elements.Common.Point<T>> _target;

    public System.Threading.Tasks.Dataflow.ITargetBlock<Icon.Elements.Common.Point<T>> GetTarget()
    {
      return _target;
    }

    protected void SetTarget(System.Threading.Tasks.Dataflow.ITargetBlock<Icon.Elements.Common.Point<T>> value)
    {
      _target = value;
    }
  }
}
