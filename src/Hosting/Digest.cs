/*
 * Holds a digest value as six unsigned 64-bit fields, 384 bits in all.
 */
namespace Hosting
{
    /// <summary>
    /// Digest value
    /// </summary>
    public struct Digest
    {
        public ulong Part0;
        public ulong Part1;
        public ulong Part2;
        public ulong Part3;
        public ulong Part4;
        public ulong Part5;
    }
}
