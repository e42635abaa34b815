/*
 * Opens a serial port from the configuration in Start and passes its base stream to a base-class
 * reader named after the port. An opening failure is logged and leaves serialPort null, so no
 * reader is created and Stop goes straight to the base shutdown. SendsEmptyOnEnd is overridden to
 * true; its effect lies in the base class.
 */
using System;
using System.Diagnostics;
using System.IO.Ports;
using App.Recording;
using Icon.Elements.Common.Inputs.SerialPort;

namespace App.Acquisition
{
    public class SerialInput : ReaderSourceBase
    {
        private SerialPortConfiguration Configuration;
        private SerialPort serialPort;
        private StreamReaderWorker reader;

        protected override bool SendsEmptyOnEnd => true;

        public SerialInput( SerialPortConfiguration configuration, SourceRegistry registry, string topic )
        : base( registry, topic ) => Configuration = configuration;

        public override void Start()
        {
            base.Start();

            try
            {
                // Stop bits and handshake are fixed rather than configured, and the 100 ms read
                // timeout bounds blocking reads on the port.
                serialPort = new SerialPort( Configuration.PortName, Configuration.BaudRate, Configuration.SpsParity, Configuration.DataBits, StopBits.One ) { ReadTimeout = 100, Handshake = Handshake.None };
                serialPort.Open();
                // DTR and RTS are set after Open and only when configured; otherwise the port
                // keeps its defaults.
                if( Configuration.Dtr.HasValue ) serialPort.DtrEnable = Configuration.Dtr.Value;
                if( Configuration.Rts.HasValue ) serialPort.RtsEnable = Configuration.Rts.Value;
                Trace.TraceInformation( Resources2.StringTable.GetText40() + Configuration.PortName );
            }
            catch( Exception ex )
            {
                var message = Resources2.StringTable.GetText41() + Configuration.PortName + Resources2.StringTable.GetText42() + ex.Message + Resources2.StringTable.GetText43() + ex.StackTrace;
                // An extra hint is added to the logged message when the exception text contains a
                // particular string.
                if( ex.Message.Contains( Resources2.StringTable.GetText107() ) ) message += Resources2.StringTable.GetText108();
                Trace.TraceError( message );
                serialPort = null;
                return;
            }

            reader = CreateReader( Configuration.PortName, serialPort.BaseStream );
        }

        public override void Stop()
        {
            if( serialPort != null )
            {
                // The reader is stopped before the port closes. A Close failure is logged rather
                // than thrown, so base.Stop still runs.
                reader.Stop();
                try
                {
                    serialPort.Close();
                }
                catch( Exception ex ) { Trace.TraceError( Resources2.StringTable.GetText74() + Configuration.PortName + Resources2.StringTable.GetText42() + ex.Message ); }
                serialPort = null;
            }
            base.Stop();
        }
    }
}
