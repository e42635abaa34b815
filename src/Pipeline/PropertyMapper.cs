namespace Pipeline;

using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Waves;

/// <summary>
/// The block of the custom text output: each point is written as text through a format.
/// </summary>
public class PropertyMapper<TValue>
{
    private string formatName;
    private string version;
    private readonly string format;
    private readonly TransformBlock<Point<TValue>, Point<App.Recording.FileEntry>> block;

    public PropertyMapper(string name, string format)
    {
        this.format = format;
        this.block = FileEntryBlock.Create<TValue>(name, ToText);
    }

    public IPropagatorBlock<Point<TValue>, Point<App.Recording.FileEntry>> GetBlock()
    {
        return block;
    }

    /// <summary>
    /// The format runs through SmartFormat with the point as argument, so "{Timestamp}" and
    /// "{Value.H4rm0_m}" can be used.
    /// </summary>
    private byte[] ToText(Point<TValue> point)
    {
        var text = SmartFormat.Smart.Format(System.Globalization.CultureInfo.InvariantCulture, format, point);
        return System.Text.Encoding.UTF8.GetBytes(text);
    }

}
