namespace Hosting
{
    /// <summary>
    /// Resolver
    /// </summary>
    public interface IResolver : INamed
    {
        ISource Source { get; }

        string Text { get; }

        /// <summary>
        /// Maps a given string to another; Text and Source are exposed alongside.
        /// </summary>
        string Resolve(string value);
    }
}
