/*
 * Builds an XDR transducer sentence from each StandardWaveParameters point and emits it as ASCII
 * bytes through a file-entry block. The block is also handed to the base class as its target, so
 * GetParameters and GetCompletion reach it through the base class rather than through the field.
 */
namespace Pipeline;

using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Globalization;
using System.Text;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;

public class SentenceBlock : PiersonMoskowitzSpectrum<Icon.Elements.Waves.StandardWaveParameters>
{
    string header;   
    string label;
    private readonly TransformBlock<Point<Icon.Elements.Waves.StandardWaveParameters>, Point<App.Recording.FileEntry>> block;

    /// <summary>
    /// label is the sensor id that starts each transducer name.
    /// </summary>
    public SentenceBlock(string name, string label)
    {
        this.header = "$YXXDR";
        this.label = label;
        this.block = FileEntryBlock.Create<Icon.Elements.Waves.StandardWaveParameters>(name, ToSentence);
        this.SetTarget(this.block);
    }

    public IPropagatorBlock<Point<Icon.Elements.Waves.StandardWaveParameters>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return this.block;
    }

    /// <summary>
    /// One XDR sentence with Hm0 and Hmax (D, metres), Tp and Tz (G, seconds) and the peak
    /// direction (A, degrees), checksum and CR LF.
    /// </summary>
    private byte[] ToSentence(Point<Icon.Elements.Waves.StandardWaveParameters> point)
    {
        var builder = new StringBuilder(header);
        // Each call adds ",type,value,unit,label SUFFIX". For Hm0 1.5 and label S1 that is
        // ",D,0001.500000,M,S1 HM0". A null value leaves the value slot empty but keeps the
        // commas.
        AppendField(builder, point.Value.H4rm0_m, 'D', 'M', "HM0");
        AppendField(builder, point.Value.Hmax_m, 'D', 'M', "HMAX");
        AppendField(builder, point.Value.Tp_s, 'G', 'S', "TP");
        AppendField(builder, point.Value.Tz_s, 'G', 'S', "TZ");
        AppendField(builder, point.Value.PeakDir_deg, 'A', 'D', "PDIR");
        // Start index 1 keeps the leading $ out of the checksum, which covers every character
        // after it up to the *.
        AppendChecksum(builder, 1);
        builder.Append("\r\n");
        return Encoding.ASCII.GetBytes(builder.ToString());
    }

    public ITargetBlock<Point<Icon.Elements.Waves.StandardWaveParameters>> GetParameters()
    {
        return this.GetTarget();
    }
    public Task GetCompletion()
    {
        return GetParameters().Completion;
    }
    

    private void AppendField(StringBuilder builder, double? value, char before, char after, string suffix)
    {
        builder.Append(',');
        builder.Append(before);
        builder.Append(',');
        if(value.HasValue)
        {
            // A negative value keeps its sign in front of the zero padding, so -3.2 becomes
            // -0003.200000.
            builder.Append(value.Value.ToString("0000.000000", CultureInfo.InvariantCulture));
        }
        builder.Append(',');
        builder.Append(after);
        builder.Append(',');
        builder.Append(label);
        builder.Append(' ');
        builder.Append(suffix);
    }

    // NMEA checksum
    private void AppendChecksum(StringBuilder builder, int start)
    {
        // XORs the low byte of every character and appends * and two uppercase hex digits. For the
        // text AB it would append *03.
        int checksum = 0;

        for (int i = start; i < builder.Length; i++)
        {
            checksum = checksum ^ (0xFF & builder[i]);
        }

        builder.Append('*');
        builder.Append(checksum.ToString("X2"));
    }
}
