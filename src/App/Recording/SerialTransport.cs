/*
 * Forwards file entries to a serial port configured at construction. Points wait in a one-slot
 * buffer; Open builds and opens the port and then starts TransmitToSerialPort, whose task becomes
 * Completion and which writes each point's content to the port. When the configuration flag
 * checked in Open is set, a DataReceived handler scans replies from the device and can post an
 * entry back into the same buffer. The _gotWindow flag is shared between the two: the write loop
 * sets it and the handler reads and clears it. The loop ends once the buffer is completed and
 * empty, and then disposes the port.
 */
using System;
using System.Globalization;
using System.IO.Ports;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

using Icon.Elements.Common;
using Icon.Elements.Common.Inputs.SerialPort;

namespace App.Recording;

public class SerialTransport : IPointTarget<FileEntry>
{
    /// <summary>
    /// With a capacity of one, Post returns false while a point is already waiting, so an entry
    /// posted by the reply handler is not queued at that moment.
    /// </summary>
    private readonly BufferBlock<Point<FileEntry>> _target;

    /// <summary>
    /// Stays null until Open is called, so Completion returns null before that.
    /// </summary>
    private Task _completion;

    public ITargetBlock<Point<FileEntry>> Target
    {
        get { return _target; }
    }

    public Task Completion
    {
        get { return _completion; }
    }

    private SerialPortConfiguration _configuration;
    private SerialPort _serialPort;
    /// <summary>
    /// Volatile because the write loop sets it while the DataReceived handler reads and clears it
    /// on the serial port's event thread.
    /// </summary>
    private volatile bool _gotWindow;

    public SerialTransport(SerialPortConfiguration configuration)
    {
        _configuration = configuration;
        _target = new BufferBlock<Point<FileEntry>>(
            new DataflowBlockOptions
            {
                BoundedCapacity = 1,
            });
    }

    public void Open()
    {
        try
        {
            _serialPort = new SerialPort(
                _configuration.PortName,
                _configuration.BaudRate,
                _configuration.SpsParity,
                _configuration.DataBits,
                _configuration.SpsStopBits)
            {
                Handshake = Handshake.None
            };

            if (_configuration.Iridium9602Sbd.HasValue && _configuration.Iridium9602Sbd.Value)
            {
                // Subscribed before the port opens, so data that arrives right after opening still
                // reaches the handler.
                _serialPort.DataReceived += Iridium9602Sbd;
            }

            _serialPort.Open();

            // DTR and RTS are set only when the configuration gives a value; otherwise the port
            // keeps its defaults.
            if (_configuration.Dtr.HasValue)
                _serialPort.DtrEnable = _configuration.Dtr.Value;
            if (_configuration.Rts.HasValue)
                _serialPort.RtsEnable = _configuration.Rts.Value;

            System.Diagnostics.Trace.TraceInformation(Resources2.StringTable.GetText40() + _configuration.PortName);
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.TraceError(Resources2.StringTable.GetText41() + _configuration.PortName + Resources2.StringTable.GetText42() + ex.Message + Resources2.StringTable.GetText43() + ex.StackTrace);
            // A failed open leaves the port null, and the write loop below still starts, so posted
            // points are received and dropped instead of written.
            _serialPort = null;
        }

        _completion = TransmitToSerialPort();
    }

    /// <summary>
    /// Holds text across DataReceived calls, because a single reply can arrive split over several
    /// events.
    /// </summary>
    private string _registerBuffer = Resources2.StringTable.GetText2();
    private readonly Regex _registerRegex = new Regex(Resources2.StringTable.GetText39());

    private void Iridium9602Sbd(object sender, SerialDataReceivedEventArgs e)
    {
        if(_serialPort.BytesToRead <= 0)
        {
            return;
        }
        var bytesRead = new byte[_serialPort.BytesToRead];
        // Read may return fewer bytes than the array holds, so only the first length bytes are
        // decoded.
        var length = _serialPort.Read(bytesRead, 0, bytesRead.Length);

        _registerBuffer += Encoding.ASCII.GetString(bytesRead, 0, length);

        var match = _registerRegex.Match(_registerBuffer);
        if (_registerBuffer.Contains(Resources2.StringTable.GetText44()))
        {
            System.Diagnostics.Trace.TraceInformation(Resources2.StringTable.GetText45() + _registerBuffer);

            // The && binds tighter than ||: a post happens if a write has set _gotWindow, or if
            // the regex matched and its first group is above 4 (a group of "5" posts, "4" does
            // not).
            if (_gotWindow || match.Success && int.Parse(match.Groups[1].Value, CultureInfo.InvariantCulture) > 4)
            {
                System.Diagnostics.Trace.TraceInformation(Resources2.StringTable.GetText46());
                _target.Post(new Point<FileEntry>(DateTimeOffset.Now,
                   new FileEntry
                   {
                       Name = Resources2.StringTable.GetText47(),
                       Content = Encoding.ASCII.GetBytes(Resources2.StringTable.GetText48())
                   }));
                _gotWindow = false;
            }

            // Cleared whenever the marker is seen, whether or not an entry was posted, so the next
            // reply is matched on its own.
            _registerBuffer = Resources2.StringTable.GetText2();
        }

        //keep the last 100 characters to avoid memory leak
        if (_registerBuffer.Length > 100) _registerBuffer = _registerBuffer.Substring(_registerBuffer.Length - 100);
    }

    private async Task TransmitToSerialPort()
    {
        // OutputAvailableAsync returns false only after the buffer is completed and drained, which
        // ends the loop.
        while (await _target.OutputAvailableAsync())
        {
            var message = await _target.ReceiveAsync();

            if (message.Type == Switch.On || _serialPort == null)
                continue;

            try
            {
                // The entry posted by the reply handler is written as is, without the surrounding
                // strings, and does not set _gotWindow.
                if (message.Value.Name == Resources2.StringTable.GetText47())
                {
                    _serialPort.Write(message.Value.Content, 0, message.Value.Content.Length);
                    continue;
                }

                if (_configuration.Iridium9602Sbd.HasValue && _configuration.Iridium9602Sbd.Value)
                {
                    _serialPort.Write(Resources2.StringTable.GetText71());
                }

                _serialPort.Write(message.Value.Content, 0, message.Value.Content.Length);

                if (_configuration.Iridium9602Sbd.HasValue && _configuration.Iridium9602Sbd.Value)
                {
                    _serialPort.Write(Resources2.StringTable.GetText72());
                }

                // Set after each regular write, so the next marker reply from the device posts the
                // handler's entry whatever number it carries.
                _gotWindow = true;
            }
            catch (Exception ex)
            {
                // A failed write is logged and the loop moves on to the next point.
                System.Diagnostics.Trace.TraceError(Resources2.StringTable.GetText73() + _configuration.PortName + Resources2.StringTable.GetText42() + ex.Message);
            }
        }

        if (_serialPort != null)
        {
            try
            {
                _serialPort.Dispose();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(Resources2.StringTable.GetText74() + _configuration.PortName + Resources2.StringTable.GetText42() + ex.Message);
            }
        }
    }
}
