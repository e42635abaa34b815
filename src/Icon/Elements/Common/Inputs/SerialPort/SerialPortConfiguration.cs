/*
 * Holds serial port settings that XML serialization fills through public setters, plus two ignored
 * properties that pass parity and stop bits on in port form. Optional settings are nullable, so an
 * absent value can be told apart from a set one.
 */
using System;
using System.IO.Ports;
using System.Xml.Serialization;

namespace Icon.Elements.Common.Inputs.SerialPort
{
    /// <summary>
    /// Serial port settings as read from XML; the Sps properties are computed and not serialized.
    /// </summary>
    public class SerialPortConfiguration
    {
        public string PortName { get; set; }

        public int BaudRate { get; set; }

        public Parity Parity { get; set; }

        public int DataBits { get; set; }

        public System.IO.Ports.StopBits? StopBits { get; set; }

        /// <summary>
        /// When null, SerialInput leaves the port's own DTR default in place; Rts below works the
        /// same way.
        /// </summary>
        public bool? Dtr { get; set; }

        public bool? Rts { get; set; }

        public bool? Iridium9602Sbd { get; set; }

        [XmlIgnore]
        public Parity SpsParity => Parity;

        [XmlIgnore]
        public System.IO.Ports.StopBits SpsStopBits
        {
            get
            {
                // Read once into a local, so the check and the switch see the same value.
                var stopBits = StopBits;
                if( stopBits.HasValue )
                {
                    switch( stopBits.Value )
                    {
                        case System.IO.Ports.StopBits.One: return System.IO.Ports.StopBits.One;
                        case System.IO.Ports.StopBits.OnePointFive: return System.IO.Ports.StopBits.OnePointFive;
                        case System.IO.Ports.StopBits.Two: return System.IO.Ports.StopBits.Two;
                    }
                }
                // Unset, None or unknown stop bits fall back to One.
                return System.IO.Ports.StopBits.One;
            }
        }
    }
}
