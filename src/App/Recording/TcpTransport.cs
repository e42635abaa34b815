/*
 * Sends file entry contents to a TCP peer over one connection that is re-established after
 * failures. Points pass through a one-slot broadcast block into an ActionBlock running SendFrame,
 * and the constructor starts Reconnect as the Completion task. Reconnect connects, publishes the
 * stream under _writerLock, and waits on _reconnectSignal. A failed write in SendFrame releases
 * that signal. Completion of the sender sets _senderCompleted, cancels any pending connect and
 * releases the signal so the loop ends. Frames that arrive while no stream is published are
 * dropped.
 */
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs.TcpConnect;
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

namespace App.Recording;

public class TcpTransport : IPointTarget<FileEntry>
{
    private ITargetBlock<Point<FileEntry>> _target;
    private Task _completion;

    public ITargetBlock<Point<FileEntry>> Target
    {
        get { return _target; }
    }

    public Task Completion
    {
        get { return _completion; }
    }

    private TcpConnectConfiguration _configuration;

    private volatile bool _senderCompleted;
    /// <summary>
    /// Starts at zero, so each WaitAsync blocks until a failed write or shutdown releases it.
    /// </summary>
    private readonly SemaphoreSlim _reconnectSignal = new SemaphoreSlim(0);
    private NetworkStream _tcpWriter = null;
    private CancellationTokenSource _abortAllAttempts = new CancellationTokenSource();
    private object _writerLock = new object();

    public TcpTransport(TcpConnectConfiguration configuration)
    {
        _configuration = configuration;

        var sender = new ActionBlock<Point<FileEntry>>(SendFrame);

        // The continuation runs whether the sender completes normally, faults or is cancelled.
        sender.Completion.ContinueWith(_ =>
        {
            _senderCompleted = true;
            _abortAllAttempts.Cancel();
            _reconnectSignal.Release();
        });
        // The broadcast block hands each frame straight on to the sender, which queues every frame
        // and writes them in order, so producers never wait for a slow peer.
        var frameBroadcastBlock = new BroadcastBlock<Point<FileEntry>>(p => p, new DataflowBlockOptions
        {
            BoundedCapacity = 1,
        });

        frameBroadcastBlock.LinkTo(sender, new DataflowLinkOptions { PropagateCompletion = true });

        _target = frameBroadcastBlock;

        _completion = Reconnect();
    }

    private async Task Reconnect()
    {
        while (!_senderCompleted)
        {
            // Disposed at the end of every iteration, so the old connection is closed before the
            // next attempt.
            using var tcpClient = new TcpClient();
            try
            {
                // Closing the client on cancellation makes a pending ConnectAsync throw during
                // shutdown. The registration ends once the connect returns.
                using (_abortAllAttempts.Token.Register(tcpClient.Close))
                    await tcpClient.ConnectAsync(_configuration.Host, _configuration.Port);

                // Checked after connecting so that no stream is published after shutdown has
                // begun.
                if (_senderCompleted) break;

                lock (_writerLock)
                    _tcpWriter = tcpClient.GetStream();
                System.Diagnostics.Trace.TraceInformation($"{Resources2.StringTable.GetText75()}{_configuration.Host}{Resources2.StringTable.GetText76()}{_configuration.Port}");

                await _reconnectSignal.WaitAsync();
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError($"{Resources2.StringTable.GetText77()}{_configuration.Host}{Resources2.StringTable.GetText76()}{_configuration.Port}{Resources2.StringTable.GetText78()}{_configuration.ReconnectInterval_Seconds}{Resources2.StringTable.GetText79()}" + ex.Message);
                // Waits for the retry interval or for a release, whichever comes first, so
                // shutdown does not wait out the interval.
                await _reconnectSignal.WaitAsync(TimeSpan.FromSeconds(_configuration.ReconnectInterval_Seconds));
            }
        }
    }

    private async Task SendFrame(Point<FileEntry> nextPoint)
    {
        // Only Switch.Off points carry content to send; other points are ignored.
        if (nextPoint.Type == Switch.Off)
        {
            NetworkStream tcpWriter;
            // The stream is copied under the lock and written outside it, so a slow write does not
            // block Reconnect from publishing a new stream.
            lock (_writerLock)
                tcpWriter = _tcpWriter;

            if (tcpWriter != null)
            {
                try
                {
                    await tcpWriter.WriteAsync(nextPoint.Value.Content, 0, nextPoint.Value.Content.Length);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.TraceError(Resources2.StringTable.GetText80() + ex.Message);
                    // Clearing the stream drops the following frames until Reconnect publishes a
                    // new one.
                    _tcpWriter = null;
                    _reconnectSignal.Release();
                }
            }
        }
    }
}
