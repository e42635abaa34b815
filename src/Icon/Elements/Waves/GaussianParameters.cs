/*
 * Holds the inputs GaussianSpectrum.Evaluate reads (SigmaG, Fm, Hs) as settable doubles, plus a
 * SumSqError value that Evaluate does not use.
 */
using System.Reflection;
using Icon.Elements.Common.Data;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class GaussianParameters : ParameterSet
{

    public double SigmaG
    {
      get;
      set;
    }


    public double Fm
    {
      get;
      set;
    }


    public double Hs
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
