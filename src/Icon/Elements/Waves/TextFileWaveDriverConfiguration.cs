/*
 * Three settings: a Regex pattern string, a TimestampFormat string and a Timeout double whose unit
 * is not stated here.
 */
using System.Reflection;
using System.Xml.Serialization;

namespace Icon.Elements.Waves;

[Obfuscation(ApplyToMembers = true, Exclude = true)]
public class TextFileWaveDriverConfiguration
{
  public string Regex
  {
    get;
    set;
  }


  public string TimestampFormat
  {
    get;
    set;
  }


  public double Timeout
  {
    get;
    set;
  }
}
