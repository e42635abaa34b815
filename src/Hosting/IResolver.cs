namespace Hosting
{
    /// <summary>
    /// Resolver
    /// </summary>
    public interface IResolver : INamed
    {
        ISource Source { get; }

        string SourceId { get; }

        /// <summary>
        /// Maps a given string to another; SourceId and Source are exposed alongside.
        /// </summary>
        string Resolve(string value);
    }
}
