/*
 * Numbers three stages 0 to 2; a default Stage is Created.
 */
namespace Hosting
{
    /// <summary>
    /// Stage
    /// </summary>
    public enum Stage
    {
        Created = 0,
        Started = 1,
        Finished = 2,
    }
}
