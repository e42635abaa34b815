/*
 * Parses a text block of a directional wave spectrum. ReadHeader scans for a header line matching
 * a regular expression and takes a UTC date and a position from its name/value pairs. ReadSpectrum
 * reads a table until a section-end line: the first row gives the directions, and each later row
 * gives a frequency followed by one value per direction. ReadHeader returns as soon as it has
 * consumed a matching line that holds both latitude and longitude, so a reader passed to
 * ReadSpectrum afterwards starts just past that line. Sample returns the stored table values
 * converted from degrees to radians.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Icon.Elements.Waves;
using Pipeline;

namespace DirectionalSpectra
{
    public class DirectionalWaveSpectrum : IWaveSource
    {
        static Regex headerRegex = new Regex(Strings.HDG_FORMAT_REGEX);

        public double[] Frequencies { get; private set; }
        public double[] FrequencyWidths { get; private set; }
        public double[] Directions { get; private set; }
        public double[] DirectionWidths { get; private set; }

        List<double[]> Azimuths { get; set; }

        DirectionalWaveSpectrum() 
        {
        }

        /// <summary>
        /// Returns false at end of input. A matching line without a position does not end the scan,
        /// but any date it sets is kept unless a later line replaces it.
        /// </summary>
        public static bool ReadHeader(TextReader sr, out DateTime date, out double longitude, out double latitude)
        {
            date = DateTime.MinValue;
            longitude = double.NaN;
            latitude = double.NaN;

            string line;
            while ((line = sr.ReadLine()) != null)
            {
                var match = headerRegex.Match(line);
                if (match.Success)
                {
                    var fields = new Dictionary<string, double>();

                    // Group 2 supplies the names and group 4 the values, paired by index. Captures
                    // beyond the shorter group's count are ignored.
                    for (int i = 0; i < match.Groups[2].Captures.Count && i < match.Groups[4].Captures.Count; i++)
                    {
                        // Parses with the invariant culture and throws on malformed numbers. A
                        // repeated name keeps its last value.
                        fields[match.Groups[2].Captures[i].Value] = double.Parse(match.Groups[4].Captures[i].Value, CultureInfo.InvariantCulture);
                    }

                    // A date is built only when year, month, day and hour are all present. The
                    // casts truncate, so an hour of 13.7 becomes 13, and an out-of-range field
                    // such as month 13 makes the DateTime constructor throw.
                    if (fields.ContainsKey(Strings.HDG_FORMAT_YEAR) && fields.ContainsKey(Strings.HDG_FORMAT_MONTH) && fields.ContainsKey(Strings.HDG_FORMAT_DAY) && fields.ContainsKey(Strings.HDG_FORMAT_HOUR))
                        date = new DateTime((int)fields[Strings.HDG_FORMAT_YEAR], (int)fields[Strings.HDG_FORMAT_MONTH], (int)fields[Strings.HDG_FORMAT_DAY], (int)fields[Strings.HDG_FORMAT_HOUR], 0, 0, DateTimeKind.Utc);

                    if (fields.ContainsKey(Strings.HDG_FORMAT_LATITUD) && fields.ContainsKey(Strings.HDG_FORMAT_LONGITUD))
                    {
                        longitude = fields[Strings.HDG_FORMAT_LONGITUD];
                        latitude = fields[Strings.HDG_FORMAT_LATITUD];
                        return true;
                    }
                }
            }

            return false;
        }
        
        /// <summary>
        /// Reads rows until end of input or a line whose trimmed text equals the section-end
        /// marker. The first row read is always taken as the direction row.
        /// </summary>
        public static DirectionalWaveSpectrum ReadSpectrum(TextReader sr)
        {
            DirectionalWaveSpectrum spectrum = new DirectionalWaveSpectrum();
            List<double> frequencies = new List<double>();

            spectrum.Azimuths = new List<double[]>();

            string line;
            int counter = 0;
            while ((line = sr.ReadLine()) != null && line.Trim() != Strings.SECTION_END)
            {
                // Splits on single spaces. Empty tokens from repeated spaces, unparsable tokens
                // and literal NaN values all become NaN and are dropped, so only real numbers keep
                // their positions.
                double[] numbers = line.Split(' ').Select(k => { double val; return double.TryParse(k, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? val : double.NaN; }).Where(k => !double.IsNaN(k)).ToArray();
                
                if (counter == 0) // Vector
                {
                    spectrum.Directions = numbers;
                    // Directions are treated as equally spaced around the full circle, so 36
                    // directions give 10 degrees each.
                    spectrum.DirectionWidths = Enumerable.Repeat(360.0 / numbers.Length, numbers.Length).ToArray();
                }
                else
                {
                    // Every later row starts with its frequency, followed by one entry per direction.
                    frequencies.Add(numbers[0]);
                    spectrum.Azimuths.Add(numbers.Skip(1).ToArray());
                }

                counter++;
            }

            spectrum.Frequencies = frequencies.ToArray();
            // The spacing ratio comes from the first two frequencies only, so at least two
            // frequency rows are required, or the indexing throws.
            double ratio = spectrum.Frequencies[1] / spectrum.Frequencies[0];
            // Each width is f·(√r − 1/√r). For r = 1.1 and f = 0.1, √r ≈ 1.0488 and 1/√r ≈ 0.9535,
            // which gives a width of about 0.00953.
            spectrum.FrequencyWidths = spectrum.Frequencies.Select(k => k * (Math.Pow(ratio, 0.5) - Math.Pow(ratio, -0.5))).ToArray();

            return spectrum;
        }

        public double Sample(int frequencyIndex, int directionIndex)
        {
            // The first index selects the frequency row and the second selects the direction
            // column; 180 in the table returns π.
            return Azimuths[frequencyIndex][directionIndex] * Math.PI / 180.0;
        }
    }
}
