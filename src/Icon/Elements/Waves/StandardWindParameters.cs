/*
 * Wind speed in metres per second and direction in degrees as a ParameterSet; both are nullable,
 * so either value may be absent.
 */
using System.Reflection;
using Newtonsoft.Json ;
using Icon.Elements.Common.Data;

namespace  Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class StandardWindParameters : ParameterSet
{
    #region IconProperties

    public double? WindSpeed_mps
    {
      get;
      set;
    }


    public double? WindDir_deg
    {
      get;
      set;
    }
    #endregion
}
