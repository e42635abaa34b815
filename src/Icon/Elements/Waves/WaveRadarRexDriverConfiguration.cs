/*
 * Driver settings with defaults: checksum validation on, an air gap in metres starting at zero,
 * and air-gap averaging over 30 minutes with a minimum data portion of 0.9.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class WaveRadarRexDriverConfiguration
{
  public bool ValidateChecksum { get; set; } = true;


  public double AirGap_Metres
  {
    get;
    set;
  }


  public double AirGapAveragingMinDataPortion { get; set; } = 0.9;


  public double AirGapAveragingPeriod_Minutes { get; set; } = 30;
}
