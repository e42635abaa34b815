namespace Pipeline;

using Icon.Elements.Common;
using System.Text;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves;
using System.Globalization;

public class SentenceBuilder
{
    private string formatName;
    private string version;
    public static byte[] EncodeSentence(string sentence)
    {
        // Appends the line terminator text before ASCII encoding; non-ASCII characters become '?'.
        return Encoding.ASCII.GetBytes(sentence + bp.DeviceInfo.BE());
    }

    private string FormatValue(double? value, string format)
    {
        // A missing value becomes the empty-field text, which keeps the comma positions in a
        // sentence.
        if (!value.HasValue)
        {
            return bp.DeviceInfo.b();
        }
        // Invariant culture keeps a '.' decimal point whatever the locale.
        return value.Value.ToString(format, CultureInfo.InvariantCulture);
    }
}
