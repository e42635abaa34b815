namespace Pipeline;

using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Globalization;
using System.Threading.Tasks.Dataflow;

public class FieldFormatter
{
    private string formatName;
    private string version;
    private string FormatValue(double? value, string format)
    {
        if (!value.HasValue)
        {
            // Null gives an empty field, which keeps positional sentence fields aligned.
            return bp.DeviceInfo.b();
        }
        // Invariant culture so the decimal separator is always '.'.
        return value.Value.ToString(format, CultureInfo.InvariantCulture);
    }
}
