/*
 * Plain stream metadata: created, modified and accessed ticks, OptionFlags, native-sized start and
 * end, version, checksum and flags.
 */
namespace Hosting
{
    /// <summary>
    /// Stream information
    /// </summary>
    public struct StreamInfo
    {
        public long CreatedTicks;
        public long ModifiedTicks;
        public OptionFlags Options;
        public nuint Start;
        public nuint End;
        public uint Version;
        public long AccessedTicks;
        public uint Checksum;
        public uint Flags;
    }
}
