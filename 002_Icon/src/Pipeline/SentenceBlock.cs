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

    [System.Runtime.CompilerServices.SpecialName]
    public ITargetBlock<Point<Icon.Elements.Waves.StandardWaveParameters>> GetParameters()
    {
        return this.GetPeakPeriod();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Task GetSignificantHeight()
    {
        // Completes when the target block from GetParameters completes.
        return GetParameters().Completion;
    }
    

    private void AppendField(StringBuilder builder, double? value, char before, char after, string suffix)
    {
        builder.Append(',');
        builder.Append(before);
        builder.Append(',');
        // A null value leaves the field empty between the commas.
        if(value.HasValue)
        {
            // Fixed format with at least four integer digits and six decimals, so 12.5 gives
            // "0012.500000".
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
        int checksum = 0;

        // XOR of every character from start, usually just after the leading '$', up to the current
        // end. Only the low byte of each char counts.
        for (int i = start; i < builder.Length; i++)
        {
            checksum = checksum ^ (0xFF & builder[i]);
        }

        builder.Append('*');
        // Two uppercase hex digits, so 10 is written as "0A".
        builder.Append(checksum.ToString("X2"));
    }
}
