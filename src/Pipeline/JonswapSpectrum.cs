/*
 * Evaluates a JONSWAP spectral density at a frequency from JonswapParameters, with gravity fixed
 * at 9.81.
 */
using System;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using Newtonsoft.Json ;

namespace Pipeline
{
  public sealed class JonswapSpectrum
  {
    private JonswapParameters _params;
    private const double _gravity = 9.81;

    public JonswapParameters Parameters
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

    public JonswapSpectrum(JonswapParameters @params)
    {
      Parameters = @params;
    }

    public double Evaluate(double frequency)
    {
      // The peak width switches at Fm: SigmaA applies up to and including Fm, and SigmaB applies
      // above it.
      double sigma = (frequency <= Parameters.Fm) ? Parameters.SigmaA : Parameters.SigmaB;
      double peakExponent = Math.Exp(-Math.Pow((frequency-Parameters.Fm), 2)/(2*sigma*sigma*Parameters.Fm*Parameters.Fm));
      // At frequency = Fm, peakExponent is 1, so the base spectrum is multiplied by the full
      // Gamma. Far from Fm the exponent tends to 0, and the factor tends to 1.
      return Parameters.Alpha * _gravity * _gravity * Math.Pow(2*Math.PI, -4) * Math.Pow(frequency, -5) * Math.Exp(-1.25*Math.Pow(frequency/Parameters.Fm, -4)) * Math.Pow(Parameters.Gamma, peakExponent);
    }
  }
}
