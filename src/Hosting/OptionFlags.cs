using System;

namespace Hosting
{
    /// <summary>
    /// Option flags
    /// </summary>
    [Flags]
    public enum OptionFlags : uint
    {
        /// <summary>
        /// Only flag defined; it is bit 13 (8192 = 1 &lt;&lt; 13) of the uint.
        /// </summary>
        Extended = 8192u,
    }
}
