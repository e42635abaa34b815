using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using App.Recording;
using Icon.Elements.Common;
using Pipeline;

namespace Icon.Elements.Waves.MotionDrivers;

/// <summary>
/// Decodes motion records of a fixed layout without a checksum (one char per byte) into motion
/// samples, as MotionSentenceDriver does for sentences.
/// </summary>
public class MotionFrameDriver : StatusInput<SpectralSample>
{
    private readonly string _label;
    private readonly Regex _frame;
    private readonly Func<string, SpectralSample> _decode;

    public MotionFrameDriver(string label, string framePattern, Func<string, SpectralSample> decode)
    {
        _label = label;
        _frame = new Regex(framePattern);
        _decode = decode;
    }

    protected override string Label() => _label;

    protected override TimeSpan GetTimeout() => TimeSpan.FromSeconds(1d);

    protected override LineSpan FindFrame(string data)
    {
        var match = _frame.Match(data);
        return match.Success ? new LineSpan(match.Index, match.Length) : null;
    }

    protected override Task ParseAsync(LinkedList<Point<SpectralSample>> target, string data, DateTimeOffset now)
    {
        MarkUpdated(now);
        target.AddLast(new Point<SpectralSample>(now, _decode(data)));
        return Task.FromResult(0);
    }

    /// <summary>
    /// A little-endian signed 16-bit value at index, times scale.
    /// </summary>
    public static double Int16(string data, int index, double scale) => (short)(data[index] | data[index + 1] << 8) * scale;

    /// <summary>
    /// A big-endian 32-bit float at index.
    /// </summary>
    public static double Single(string data, int index) => BitConverter.ToSingle(new[] { (byte)data[index + 3], (byte)data[index + 2], (byte)data[index + 1], (byte)data[index] }, 0);
}
