/*
 * Orders three priorities as 0 to 2; a default Priority is Low.
 */
namespace Hosting
{
    /// <summary>
    /// Priority
    /// </summary>
    public enum Priority
    {
        Low = 0,
        Normal = 1,
        High = 2,
    }
}
