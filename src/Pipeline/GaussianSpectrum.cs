/*
 * Evaluates a Gaussian spectral density from GaussianParameters: Hs²/16 times a normal density
 * with mean Fm and standard deviation SigmaG. Integrating it over frequency therefore gives
 * Hs²/16.
 */
using System;
using Icon.Elements.Common;
using Icon.Elements.Waves;

namespace Pipeline
{
  public sealed class GaussianSpectrum
  {
    private GaussianParameters _params;

    public GaussianParameters Parameters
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

    public GaussianSpectrum(GaussianParameters @params)
    {
      Parameters = @params;
    }

    public double Evaluate(double frequency)
    {
      return Math.Pow(Parameters.Hs, 2) * (1/(16 * Parameters.SigmaG * Math.Sqrt(2 * Math.PI))) * Math.Exp((-0.5)*Math.Pow((frequency-Parameters.Fm)/Parameters.SigmaG, 2));
    }
  }
}
