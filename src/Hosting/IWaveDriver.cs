using App.Recording;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using System.Threading.Tasks.Dataflow;
namespace Hosting
{
    /// <summary>
    /// A wave driver turns the bytes of an input into points of T. A driver whose device sends
    /// ready-made wave parameters hands them out on Parameters; for all others it is null.
    /// </summary>
    public interface IWaveDriver<T> : IPointPropagator<T>
    {
        void Attach(SourceRegistry host, string portId, string sslId);

        ISourceBlock<Point<StandardWaveParameters>> Parameters { get; }
    }
}
