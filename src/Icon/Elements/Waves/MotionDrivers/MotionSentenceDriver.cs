using System;
using System.Globalization;
using App.Recording;
using Pipeline;

namespace Icon.Elements.Waves.MotionDrivers;

/// <summary>
/// Decodes one kind of checksummed motion sentence into a motion sample: heave in metres, pitch
/// and roll in degrees. Other sentences and fields that do not parse count as errors.
/// </summary>
public class MotionSentenceDriver : ParsedRecordDecoder<SpectralSample>
{
    private readonly string _sentenceId;
    private readonly Func<string[], SpectralSample> _decode;

    public MotionSentenceDriver(string sentenceId, Func<string[], SpectralSample> decode)
    {
        _sentenceId = sentenceId;
        _decode = decode;
    }

    protected override string Label() => _sentenceId;

    protected override bool TryParseValue(NmeaSentence sentence, out SpectralSample value)
    {
        value = null;
        if (sentence.TalkerId + sentence.SentenceType != _sentenceId)
            return false;
        try
        {
            value = _decode(sentence.Fields);
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
        {
        }
        return value != null;
    }

    /// <summary>
    /// An empty field gives null.
    /// </summary>
    public static double? Number(string field) => field.Length == 0 ? (double?)null : double.Parse(field, NumberStyles.Float, CultureInfo.InvariantCulture);
}
