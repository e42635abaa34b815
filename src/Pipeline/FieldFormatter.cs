/*
 * Turns each point of StandardWaveParameters into one UTF-8 CSV line for a file entry, using a
 * dataflow block that FileEntryBlock.Create builds around ToLine.
 */
namespace Pipeline;

using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Globalization;
using System.Threading.Tasks.Dataflow;

public class FieldFormatter
{
    private string formatName;
    private string version;
    private readonly TransformBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> block;

    /// <summary>
    /// Only properties typed double? are kept. The array is built once and reused for every line,
    /// so the set of columns never changes between lines.
    /// </summary>
    private static readonly System.Reflection.PropertyInfo[] Fields = System.Array.FindAll(typeof(StandardWaveParameters).GetProperties(), property => property.PropertyType == typeof(double?));

    /// <summary>
    /// name becomes the entry name, which a file driver uses as folder name.
    /// </summary>
    public FieldFormatter(string name)
    {
        this.block = FileEntryBlock.Create<StandardWaveParameters>(name, ToLine);
    }

    public IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return block;
    }

    /// <summary>
    /// One CSV line: the UTC time, then every double? parameter in declaration order.
    /// </summary>
    private byte[] ToLine(Point<StandardWaveParameters> point)
    {
        var fields = System.Linq.Enumerable.Select(Fields, field => FormatValue((double?)field.GetValue(point.Value), "0.######"));
        // The time has seconds resolution in UTC with a literal Z. Values keep up to six decimals,
        // so 1.2345678 becomes 1.234568 and 2.0 becomes 2.
        var line = point.Timestamp.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "," + string.Join(",", fields) + "\r\n";
        return System.Text.Encoding.UTF8.GetBytes(line);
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
