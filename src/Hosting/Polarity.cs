/*
 * Names three polarities as 0, 1 and 2; a default Polarity is Negative.
 */
namespace Hosting
{
    /// <summary>
    /// Polarity
    /// </summary>
    public enum Polarity
    {
        Negative = 0,
        Positive = 1,
        Neutral = 2,
    }
}
