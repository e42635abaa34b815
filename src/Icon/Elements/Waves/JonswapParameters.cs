/*
 * Carries the inputs of a JONSWAP spectrum. JonswapSpectrum.Evaluate uses SigmaA at or below Fm
 * and SigmaB above it. SumSqError is stored alongside and not read there.
 */
using System.Reflection;
using Icon.Elements.Common.Data;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class JonswapParameters : ParameterSet
{

    public double Alpha
    {
      get;
      set;
    }


    public double Gamma
    {
      get;
      set;
    }


    public double SigmaA
    {
      get;
      set;
    }


    public double SigmaB
    {
      get;
      set;
    }


    public double Fm
    {
      get;
      set;
    }


    public double SumSqError
    {
      get;
      set;
    }
}
