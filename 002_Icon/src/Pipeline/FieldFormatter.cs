namespace Pipeline;

using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Globalization;
using System.Threading.Tasks.Dataflow;

public class FieldFormatter
{
    private string formatName;
    private string version;
    private readonly string name;
    private readonly TransformBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> block;

    private static readonly System.Reflection.PropertyInfo[] Fields = System.Array.FindAll(typeof(StandardWaveParameters).GetProperties(), property => property.PropertyType == typeof(double?));

    /// <summary>
    /// name becomes the entry name, which a file driver uses as folder name.
    /// </summary>
    public FieldFormatter(string name)
    {
        this.name = name;
        this.block = new TransformBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>>(ToLine, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
    }

    public IPropagatorBlock<Point<StandardWaveParameters>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return block;
    }

    /// <summary>
    /// One CSV line: the UTC time, then every double? parameter in declaration order; a marker
    /// stays a marker.
    /// </summary>
    private Point<App.Recording.FileEntry> ToLine(Point<StandardWaveParameters> point)
    {
        if (point.Type != App.Recording.Switch.Off)
        {
            return new Point<App.Recording.FileEntry>(point.Timestamp);
        }
        var fields = System.Linq.Enumerable.Select(Fields, field => FormatValue((double?)field.GetValue(point.Value), "0.######"));
        var line = point.Timestamp.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "," + string.Join(",", fields) + "\r\n";
        return new Point<App.Recording.FileEntry>(point.Timestamp, new App.Recording.FileEntry { Name = name, Content = System.Text.Encoding.UTF8.GetBytes(line) });
    }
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
