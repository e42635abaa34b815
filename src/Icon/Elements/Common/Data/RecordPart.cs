/*
 * XML-serializable tree node: each RecordPart carries an id attribute and parameters, and its
 * nested RecordPart elements are its children.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Icon.Elements.Common.Data
{
  public class RecordPart
  {
    [XmlAttribute]
    public string id { get; set; }

    [XmlElement("RecordPart")]
    public List<RecordPart> BugParts { get; set; }

    public ParameterSet Parameters { get; set; }
  }
}
