namespace Hosting
{
    /// <summary>
    /// An item with a name
    /// </summary>
    public interface INamed
    {
        /// <summary>
        /// Shared by resolvers; the contract exposes the name as read-only.
        /// </summary>
        string Name { get; }
    }
}
