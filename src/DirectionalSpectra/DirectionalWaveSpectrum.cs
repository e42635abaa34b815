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
        static Regex rDate = new Regex(Strings.HDG_FORMAT_REGEX);

        public double[] Values { get; private set; }
        public double[] ValuesSnapshot { get; private set; }
        public double[] Weights { get; private set; }
        public double[] WeightsSnapshot { get; private set; }

        List<double[]> Azimuths { get; set; }

        DirectionalWaveSpectrum() 
        {
        }

        public static bool ReadHeader(TextReader sr, out DateTime date, out double longitude, out double latitude)
        {
            date = DateTime.MinValue;
            longitude = double.NaN;
            latitude = double.NaN;

            string line;
            while ((line = sr.ReadLine()) != null)
            {
                var match = rDate.Match(line);
                if (match.Success)
                {
                    var dic = new Dictionary<string, double>();

                    // Names and numbers are paired by capture index; any unmatched extra captures
                    // are ignored.
                    for (int i = 0; i < match.Groups[2].Captures.Count && i < match.Groups[4].Captures.Count; i++)
                    {
                        // Parses with the invariant culture and throws on malformed numbers. A
                        // repeated name keeps its last value.
                        dic[match.Groups[2].Captures[i].Value] = double.Parse(match.Groups[4].Captures[i].Value, CultureInfo.InvariantCulture);
                    }

                    if (dic.ContainsKey(Strings.HDG_FORMAT_YEAR) && dic.ContainsKey(Strings.HDG_FORMAT_MONTH) && dic.ContainsKey(Strings.HDG_FORMAT_DAY) && dic.ContainsKey(Strings.HDG_FORMAT_HOUR))
                        date = new DateTime((int)dic[Strings.HDG_FORMAT_YEAR], (int)dic[Strings.HDG_FORMAT_MONTH], (int)dic[Strings.HDG_FORMAT_DAY], (int)dic[Strings.HDG_FORMAT_HOUR], 0, 0, DateTimeKind.Utc);

                    if (dic.ContainsKey(Strings.HDG_FORMAT_LATITUD) && dic.ContainsKey(Strings.HDG_FORMAT_LONGITUD))
                    {
                        longitude = dic[Strings.HDG_FORMAT_LONGITUD];
                        latitude = dic[Strings.HDG_FORMAT_LATITUD];
                        // Success requires a position only; the date may still be
                        // DateTime.MinValue if its fields were missing.
                        return true;
                    }
                }
            }

            return false;
        }
        
        public static DirectionalWaveSpectrum ReadSpectrum(TextReader sr)
        {
            DirectionalWaveSpectrum v = new DirectionalWaveSpectrum();
            List<double> timespans = new List<double>();

            v.Azimuths = new List<double[]>();

            string line;
            int counter = 0;
            // Reading stops at the section end marker or at end of input, whichever comes first.
            while ((line = sr.ReadLine()) != null && line.Trim() != Strings.SECTION_END)
            {
                // Tokens that do not parse as numbers, including empty ones from repeated spaces,
                // are dropped rather than kept as NaN.
                double[] tmp = line.Split(' ').Select(k => { double val; return double.TryParse(k, NumberStyles.Any, CultureInfo.InvariantCulture, out val) ? val : double.NaN; }).Where(k => !double.IsNaN(k)).ToArray();
                
                if (counter == 0) // Vector
                {
                    v.Weights = tmp;
                    // Each direction gets an equal share of 360 degrees, e.g. 36 entries give 10
                    // each.
                    v.WeightsSnapshot = Enumerable.Repeat(360.0 / tmp.Length, tmp.Length).ToArray();
                }
                else
                {
                    // Every later row starts with its value, followed by one entry per direction.
                    timespans.Add(tmp[0]);
                    v.Azimuths.Add(tmp.Skip(1).ToArray());
                }

                counter++;
            }

            v.Values = timespans.ToArray();
            // The bin width factor assumes the values are geometrically spaced: each value times
            // sqrt(r) - 1/sqrt(r). For r = 1.1 that is about 0.0954 of the value. At least two
            // value rows are needed or this throws.
            double ratio = v.Values[1] / v.Values[0];
            v.ValuesSnapshot = v.Values.Select(k => k * (Math.Pow(ratio, 0.5) - Math.Pow(ratio, -0.5))).ToArray();

            return v;
        }

        /// <summary>
        /// Converts the stored degrees to radians. The first index selects the row, the second the
        /// direction.
        /// </summary>
        public double Sample(int time_s, int element)
        {
            return Azimuths[time_s][element] * Math.PI / 180.0;
        }
    }
}
