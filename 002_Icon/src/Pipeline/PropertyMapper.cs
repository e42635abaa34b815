namespace Pipeline;

using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves;

/// <summary>
/// Holds a format name and version only; it has no members that use TValue.
/// </summary>
public class PropertyMapper<TValue>
{
    private string formatName;
    private string version;
    private readonly string name;
    private readonly string format;
    private readonly TransformBlock<Point<TValue>, Point<App.Recording.FileEntry>> block;

    public PropertyMapper(string name, string format)
    {
        this.name = name;
        this.format = format;
        this.block = new TransformBlock<Point<TValue>, Point<App.Recording.FileEntry>>(ToText, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
    }

    public IPropagatorBlock<Point<TValue>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return block;
    }

    /// <summary>
    /// The format runs through SmartFormat with the point as argument, so "{Timestamp}" and
    /// "{Value.H4rm0_m}" can be used; a marker stays a marker.
    /// </summary>
    private Point<App.Recording.FileEntry> ToText(Point<TValue> point)
    {
        if (point.Type != App.Recording.Switch.Off)
        {
            return new Point<App.Recording.FileEntry>(point.Timestamp);
        }
        var text = SmartFormat.Smart.Format(System.Globalization.CultureInfo.InvariantCulture, format, point);
        return new Point<App.Recording.FileEntry>(point.Timestamp, new App.Recording.FileEntry { Name = name, Content = System.Text.Encoding.UTF8.GetBytes(text) });
    }

}
