/*
 * Collects decoded telemetry records into one StandardWaveParameters point per timestamp. Accept
 * ignores all but five record kinds and files each accepted record in its slot. It calls Assemble
 * when all five slots are filled, or when a record with a new timestamp arrives while an older
 * group is held. Assemble copies the parametric and summary values, builds a 100-bin spectrum
 * through CreateComponent, CentralFrequency and BandWidth, and then empties every slot. The slots
 * and the time are instance state kept across calls, with no locking, so one instance follows a
 * single ordered stream.
 */
using System;
using System.Linq;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using TelemetryRecords;

namespace Pipeline
{
    internal class WaveParameterAssembler
    {
        /// <summary>
        /// Returns at most one point per call: either the earlier group, flushed by a change of
        /// timestamp, or the current group once it is complete; otherwise it returns null. A flush
        /// empties every slot, so the completeness test below then sees only the record just stored
        /// and cannot fire in the same call.
        /// </summary>
        public Point<StandardWaveParameters> Accept( MessageParser record )
        {
            // Any other record kind leaves the held group untouched and yields null.
            if ( !( record is SpectrumRecord || record is DirectionalRecord || record is CurrentProfileRecord || record is ParametricRecord || record is SummaryRecord ) )
            {
                return null;
            }
            Point<StandardWaveParameters> result = null;
            // A timestamp change emits the held group even if it is incomplete. For example, with
            // spectrum and summary held for t=100, a parametric record for t=200 yields a point
            // for t=100 without parametric values, and the new record starts the t=200 group.
            if ( time.HasValue && time.Value != ( ( TimestampedRecord )record ).GetTimestamp() )
            {
                result = Assemble();
            }
            // Every accepted kind is a TimestampedRecord, and its Unix time keys the group.
            time = ( ( TimestampedRecord )record ).GetTimestamp();
            // A second record of the same kind and timestamp replaces the first one in its slot.
            if ( record is SpectrumRecord )
            {
                spectrum = ( SpectrumRecord )record;
            }
            else if ( record is DirectionalRecord )
            {
                directional = ( DirectionalRecord )record;
            }
            else if ( record is CurrentProfileRecord )
            {
                currentProfile = ( CurrentProfileRecord )record;
            }
            else if ( record is ParametricRecord )
            {
                parametric = ( ParametricRecord )record;
            }
            else if ( record is SummaryRecord )
            {
                summary = ( SummaryRecord )record;
            }
            // A group that never gets all five kinds stays held until a record with another
            // timestamp comes in.
            if ( spectrum != null && directional != null && currentProfile != null && parametric != null && summary != null )
            {
                result = Assemble();
            }
            return result;
        }

        /// <summary>
        /// Requires time to have a value, which holds for both calls in Accept. Any slot may be
        /// null, and the fields it would supply are then not set here.
        /// </summary>
        private Point<StandardWaveParameters> Assemble()
        {
            StandardWaveParameters standardWaveParameters = new StandardWaveParameters();
            if ( parametric != null )
            {
                standardWaveParameters.H4rm0_m = parametric.H4rm0();
                // PeakDirection and PeakSpread are in radians; multiplying by 180/π gives degrees,
                // so π/2 becomes 90.
                standardWaveParameters.PeakDir_deg = parametric.PeakDirection() * 180 / Math.PI;
                standardWaveParameters.PeakSpread_deg = parametric.PeakSpread() * 180 / Math.PI;
                // Qp is the reciprocal of PeakEnhancement; a zero there gives positive infinity
                // under double division, not an exception.
                standardWaveParameters.Qp = 1 / parametric.PeakEnhancement();
                standardWaveParameters.T1_s = parametric.PeriodT1();
                standardWaveParameters.T2_s = parametric.PeriodT2();
                standardWaveParameters.T3_s = parametric.PeriodT3();
                standardWaveParameters.Tc_s = parametric.PeriodTc();
                standardWaveParameters.TE_s = parametric.PeriodTe();
                standardWaveParameters.TI_s = parametric.PeriodTi();
                standardWaveParameters.Tp_s = parametric.PeriodTp();
            }
            if ( summary != null )
            {
                standardWaveParameters.H4rms_m = summary.H4rms();
                standardWaveParameters.Hmax_m = summary.Hmax();
                standardWaveParameters.Tz_s = summary.Tz();
            }
            if ( spectrum != null )
            {
                // Only a spectrum record produces a Spectrum, with indices 0 to 99 each becoming
                // one component.
                standardWaveParameters.Spectrum = new WaveSpectrum()
                {
                    Components = Enumerable.Range( 0, 100 ).Select
                    (
                        CreateComponent
                    ).
                    ToList()
                };
            }
            // The point is built before the slots are cleared because it reads time.Value.
            var result = new Point<StandardWaveParameters>
            (
                time.Value,
                standardWaveParameters
            );
            // Clearing every slot and the time starts the next group empty, whichever path called
            // Assemble.
            spectrum = null;
            directional = null;
            currentProfile = null;
            parametric = null;
            summary = null;
            time = null;
            return result;
        }

        /// <summary>
        /// Called only while spectrum is set, so spectrum needs no null check. If directional or
        /// currentProfile is null, the null-conditional reads give null, and that null carries
        /// through the degree conversion as well.
        /// </summary>
        private WaveSpectrumComponent CreateComponent( int index )
        {
            return new WaveSpectrumComponent
            {
                CentralFrequency_Hz = CentralFrequency( index ),
                Width_Hz = BandWidth( index ),
                SpectralDensity_M2pHz = spectrum.RelativeDensity( index ) * spectrum.DensityScale(),
                DirectionFrom_deg = directional?.Bin( index ).MeanDirection() * 180 / Math.PI,
                Spread_deg = directional?.Bin( index ).DirectionalSpread() * 180 / Math.PI,
                SecondNormalizedMoment = currentProfile?.Cell( index ).GetSecondNormalizedMoment(),
                SecondMoment = currentProfile?.Cell( index ).GetSecondMoment(),
                ShapeFactor = currentProfile?.Cell( index ).GetShapeFactor()
            };
        }

        /// <summary>
        /// Gives the centres, in hertz, of 100 contiguous bands that match BandWidth. There are 45
        /// bands 0.005 wide, one 0.0075 joining band, 32 bands 0.01 wide, one 0.015 joining band,
        /// and then 21 bands 0.02 wide.
        /// </summary>
        private static double CentralFrequency( int index )
        {
            if ( index < 45 )
            {
                // Index 0 gives 0.025 and index 44 gives 0.245, so these bands cover 0.0225 to
                // 0.2475.
                return 0.025 + 0.005 * index;
            }
            if ( index == 45 )
            {
                // 0.25125 is the middle of 0.2475 to 0.255, joining the 0.005 bands to the 0.01
                // bands.
                return 0.25125;
            }
            if ( index < 78 )
            {
                // Index 46 gives 0.26, spanning 0.255 to 0.265, and index 77 gives 0.57, spanning
                // 0.565 to 0.575.
                return -0.2 + 0.01 * index;
            }
            if ( index == 78 )
            {
                // 0.5825 is the middle of 0.575 to 0.59.
                return 0.5825;
            }
            // Index 79 gives 0.60 and index 99 gives 1.00; larger indices keep following this
            // line, since no upper bound is checked.
            return -0.98 + 0.02 * index;
        }

        /// <summary>
        /// The index ranges must stay the same as in CentralFrequency so that each band's edges
        /// meet its neighbours'.
        /// </summary>
        private static double BandWidth( int index )
        {
            if ( index < 45 )
            {
                return 0.005;
            }
            if ( index == 45 )
            {
                return 0.0075;
            }
            if ( index < 78 )
            {
                return 0.01;
            }
            if ( index == 78 )
            {
                return 0.015;
            }
            return 0.02;
        }

        /// <summary>
        /// Holds the timestamp of the group being collected; it is null when no group is held.
        /// </summary>
        private DateTimeOffset? time;

        private SpectrumRecord spectrum;

        private DirectionalRecord directional;

        private CurrentProfileRecord currentProfile;

        private ParametricRecord parametric;

        private SummaryRecord summary;
    }
}
