/*
 * Formats Hm0, Hmax, Tp, Tz and peak direction of each point as one comma-separated line after a
 * fixed format name and version. The line is then ASCII-encoded for a file entry.
 */
namespace Pipeline;

using Icon.Elements.Common;
using System.Text;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves;
using System.Globalization;

public class SentenceBuilder
{
    private string formatName = "WAVEVIEW";
    private string version = "1";
    private readonly string lineSuffix;
    private readonly TransformBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> block;

    public SentenceBuilder(string name, string lineSuffix)
    {
        this.lineSuffix = lineSuffix;
        this.block = FileEntryBlock.Create<StandardWaveParameters>(name, ToSentence);
    }

    public IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return block;
    }

    /// <summary>
    /// Format name, version, UTC time, Hm0, Hmax, Tp, Tz and peak direction, then the line suffix.
    /// </summary>
    private byte[] ToSentence(Point<StandardWaveParameters> point)
    {
        var value = point.Value;
        // Heights get two decimals, periods one and direction none, so Tp 8.27 gives 8.3 and a
        // direction of 187.6 gives 188. lineSuffix comes before what EncodeSentence appends from
        // bp.DeviceInfo.BE().
        var sentence = string.Join(",", formatName, version, point.Timestamp.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            FormatValue(value.H4rm0_m, "0.00"), FormatValue(value.Hmax_m, "0.00"), FormatValue(value.Tp_s, "0.0"), FormatValue(value.Tz_s, "0.0"), FormatValue(value.PeakDir_deg, "0")) + lineSuffix;
        return EncodeSentence(sentence);
    }
    public static byte[] EncodeSentence(string sentence)
    {
        // Encoding.ASCII turns any non-ASCII character into a question mark.
        return Encoding.ASCII.GetBytes(sentence + bp.DeviceInfo.BE());
    }

    private string FormatValue(double? value, string format)
    {
        if (!value.HasValue)
        {
            return bp.DeviceInfo.b();
        }
        return value.Value.ToString(format, CultureInfo.InvariantCulture);
    }
}
