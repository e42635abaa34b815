/*
 * Alpha and Beta of a Pierson-Moskowitz spectrum; PiersonMoskowitzSpectrum derives significant
 * height and peak period from them.
 */
using System.Reflection;
using Icon.Elements.Common.Data;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class PiersonMoskowitzParameters : ParameterSet
{

    public double Alpha
    {
      get;
      set;
    }


    public double Beta
    {
      get;
      set;
    }
}
