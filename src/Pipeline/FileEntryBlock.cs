namespace Pipeline;

using Icon.Elements.Common;
using System.Threading.Tasks.Dataflow;

/// <summary>
/// The block of every text output: a value becomes a file entry named name that holds its
/// encoded bytes; a marker stays a marker.
/// </summary>
internal static class FileEntryBlock
{
    public static TransformBlock<Point<T>, Point<App.Recording.FileEntry>> Create<T>(string name, System.Func<Point<T>, byte[]> encode)
    {
        return new TransformBlock<Point<T>, Point<App.Recording.FileEntry>>(point =>
        {
            if (point.Type != App.Recording.Switch.Off)
            {
                return new Point<App.Recording.FileEntry>(point.Timestamp);
            }
            return new Point<App.Recording.FileEntry>(point.Timestamp, new App.Recording.FileEntry { Name = name, Content = encode(point) });
        }, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 });
    }
}
