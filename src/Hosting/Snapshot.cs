namespace Hosting
{
    /// <summary>
    /// Snapshot of a stream
    /// </summary>
    public struct Snapshot
    {
        public StreamInfo Info;
        public Digest Hash;
        /// <summary>
        /// Offset, Length, Capacity and Position are native-sized unsigned, so width follows the
        /// process bitness.
        /// </summary>
        public nuint Offset;
        public nuint Length;
        public nuint Capacity;
        public nuint Position;
    }
}
