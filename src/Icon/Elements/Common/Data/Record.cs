/*
 * Serialisable record of one timestamp and a list of parts. The timestamp also has an XML string
 * form. Parts use one of two layouts: flat, or nested inside a single wrapper part's BugParts.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Xml.Serialization;
using static System.FormattableString;

namespace Icon.Elements.Common.Data
{
    public class Record
    {
        [XmlIgnore]
        public DateTimeOffset Timestamp { get; set; }
        /// <summary>
        /// Serialisation writes the string-table format in invariant culture, while reading accepts
        /// anything DateTimeOffset.Parse does.
        /// </summary>
        [XmlElement("Timestamp")]
        public string XmlTimestamp
        {
            get
            {
                return Timestamp.ToString(Resources2.StringTable.GetText68(), CultureInfo.InvariantCulture);
            }
            set
            {
                Timestamp = DateTimeOffset.Parse(value, CultureInfo.InvariantCulture);
            }
        }
        [XmlElement]
        public List<RecordPart> Part { get; set; }

        /// <summary>
        /// Unwraps the nested layout only when there is exactly one part and it has BugParts. A
        /// Wrap result therefore yields a one-element list holding the real part in both modes.
        /// </summary>
        public List<RecordPart> GetParts(out bool bugParts)
        {
            List<RecordPart> parts;
            if (Part.Count == 1 && Part[0].BugParts.Count > 0)
            {
                bugParts = true;
                parts = Part[0].BugParts;
            }
            else
            {
                bugParts = false;
                parts = Part;
            }
            return parts;
        }

        public static Record Wrap(DateTimeOffset timestamp, ParameterSet paramters, string partId, bool bugMode)
        {
            return new Record()
            {
                Timestamp = timestamp,
                Part = new List<RecordPart>()
                {
                    new RecordPart()
                    {
                        id = bugMode ? null : partId,
                        Parameters = bugMode ? null : paramters,
                        BugParts = bugMode ? new List<RecordPart>() { new RecordPart() { id = partId, Parameters = paramters } } : new List<RecordPart>()
                    }
                }
            };
        }
}

    public class ParameterSet
    {
        /// <summary>
        /// Collects every child element, since the class declares no other members.
        /// </summary>
        [XmlAnyElement]
        public List<System.Xml.XmlElement> Unknown { get; set; }
    }
}
