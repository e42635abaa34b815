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

}
