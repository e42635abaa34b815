/*
 * Adapts an existing dataflow target block to IPointTarget, exposing the block and reporting that
 * block's own completion.
 */
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
namespace App.Recording
{
    public class TargetSink<T> : IPointTarget<T>
    {
        public ITargetBlock<Point<T>> Target { get; private set; }
        public Task Completion => Target.Completion;
        public TargetSink(ITargetBlock<Point<T>> targetBlock)
        {
            this.Target = targetBlock;
        }
    }
}
