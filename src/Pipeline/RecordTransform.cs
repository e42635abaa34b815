/*
 * Converts timed parameter sets into timed records inside a TPL Dataflow pipeline. The constructor
 * builds one TransformBlock that runs ToRecord on each point, and GetRecordBlock hands that block
 * out for linking. A point whose Type is anything but Switch.Off loses its value and keeps only
 * its timestamp.
 */
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using Icon.Elements.Common.Data;
namespace Pipeline
{
    public partial class RecordTransform<TParameters> where TParameters : ParameterSet
    {
        public TransformBlock<Point<TParameters>, Point<Record>> GetRecordBlock()
        {
            return block;
        }

        private void SetRecordBlock(TransformBlock<Point<TParameters>, Point<Record>> value)
        {
            block = value;
        }

        public RecordTransform(string name)
        {
            this.name = name;
            // With BoundedCapacity 1 the block holds one item at a time, so Post declines and
            // SendAsync waits until the block's output is taken.
            SetRecordBlock(new TransformBlock<Point<TParameters>, Point<Record>>(ToRecord, new ExecutionDataflowBlockOptions
            {
                BoundedCapacity = 1
            }));
        }

        private TransformBlock<Point<TParameters>, Point<Record>> block;

        private readonly string name;

        /// <summary>
        /// A parameter set becomes a record with one part named name; a marker stays a marker.
        /// </summary>
        private Point<Record> ToRecord(Point<TParameters> point)
        {
            if (point.Type != App.Recording.Switch.Off)
            {
                return new Point<Record>(point.Timestamp);
            }
            return new Point<Record>(point.Timestamp, Record.Wrap(point.Timestamp, point.Value, name, false));
        }
    }
}
