/*
 * Merges a stream of sea surface elevations with a stream of motion samples into one stream of
 * motion-corrected elevations. Each input block queues its point under a shared semaphore and then
 * runs Flush. Flush trims both queues to the Lookback window, brackets each waiting elevation
 * between two motion samples, and hands the elevation to Correct. Correct interpolates roll, pitch
 * and heave at the elevation's time and sends the corrected value, or a timestamp-only point, to
 * the output block. CorrectElevation also keeps a rolling list of draught estimates, whose average
 * is chained onto the Augment delegate. The output block completes only after both input blocks
 * have completed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Threading;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using Icon.Elements.Waves;
using Icon.Elements.Waves.MotionCorrection;

namespace Pipeline
{
    public partial class WaveMotionCorrector
    {
        /// <summary>
        /// TimeSpan.MaxValue turns off trimming by age in Flush.
        /// </summary>
        public TimeSpan Lookback = TimeSpan.FromSeconds(60);

        ActionBlock<Point<SeaSurfaceElevationValue>> elevationBlock;
        ActionBlock<Point<SpectralSample>> motionBlock;

        BufferBlock<Point<SeaSurfaceElevationValue>> outputBlock;

        public ActionBlock<Point<SeaSurfaceElevationValue>> GetElevationBlock()
        {
            return elevationBlock;
        }

        public ActionBlock<Point<SpectralSample>> GetMotionBlock()
        {
            return motionBlock;
        }

        public BufferBlock<Point<SeaSurfaceElevationValue>> GetOutputBlock()
        {
            return outputBlock;
        }

        /// <summary>
        /// Incremented atomically by each input block's completion continuation.
        /// </summary>
        int completedInputs = 0;
        /// <summary>
        /// Flush assumes that both queues hold points in ascending timestamp order.
        /// </summary>
        LinkedList<Point<SpectralSample>> inputOrientation = new LinkedList<Point<SpectralSample>>();
        LinkedList<Point<SeaSurfaceElevationValue>> inputElevations = new LinkedList<Point<SeaSurfaceElevationValue>>();
        readonly MotionCorrectionConfiguration _mcConfiguration;
        /// <summary>
        /// A single slot makes the two action blocks take turns on both queues and Flush. WaitAsync
        /// is used because Flush awaits SendAsync while holding the lock.
        /// </summary>
        SemaphoreSlim inputBuffersSync = new SemaphoreSlim(1);

        readonly double _draughtInterpolationIncrementMinutes;
        readonly double _draughtInterpolationMinutes;
        /// <summary>
        /// Rolling window of draught estimates kept by CorrectElevation.
        /// </summary>
        LinkedList<Point<double>> _draughtReal = new LinkedList<Point<double>>();

        public WaveMotionCorrector(MotionCorrectionConfiguration mcConfiguration,
            double draughtInterpolationIncrementMinutes,
            double draughtInterpolationMinutes)
        {
            _mcConfiguration = mcConfiguration;
            _draughtInterpolationIncrementMinutes = draughtInterpolationIncrementMinutes;
            _draughtInterpolationMinutes = draughtInterpolationMinutes;

            // A capacity of 1 makes producers wait while a point is being processed. The full
            // output block also holds back input handling, because Flush awaits SendAsync.
            elevationBlock = new ActionBlock<Point<SeaSurfaceElevationValue>>(ProcessElevation,
                new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });

            motionBlock = new ActionBlock<Point<SpectralSample>>(ProcessMotion,
                new ExecutionDataflowBlockOptions() { BoundedCapacity = 1 });

            outputBlock = new BufferBlock<Point<SeaSurfaceElevationValue>>(new DataflowBlockOptions() { BoundedCapacity = 1 });

            // ContinueWith without options also runs when a block faults or is cancelled.
            elevationBlock.Completion.ContinueWith(InputCompleted);
            motionBlock.Completion.ContinueWith(InputCompleted);
        }

        void InputCompleted(Task input)
        {
            // Only the second completion reaches 2, so the output block completes exactly once.
            if (Interlocked.Increment(ref completedInputs) == 2)
            {
                outputBlock.Complete();
            }
        }

        async Task Flush(DateTimeOffset before)
        {
            var keepFromTimestamp = this.Lookback == TimeSpan.MaxValue
                ? DateTimeOffset.MinValue
                : before - this.Lookback;

            // With a Lookback of 60 s and before at 12:01:00, the cutoff is 12:00:00, and
            // elevations at or before that time are dropped.
            while (this.inputElevations.First != null && this.inputElevations.First.Value.Timestamp <= keepFromTimestamp)
                this.inputElevations.RemoveFirst();

            // An orientation is removed only when its successor is also at or before the cutoff.
            // The last sample before the window is kept as the left bracket.
            while (this.inputOrientation.First != null && this.inputOrientation.First.Next != null && (this.inputOrientation.First.Next.Value.Timestamp <= keepFromTimestamp))
                this.inputOrientation.RemoveFirst();

            // Elevations older than the oldest orientation can never be bracketed, so they are
            // dropped.
            while (this.inputElevations.First != null && this.inputOrientation.First != null && this.inputElevations.First.Value.Timestamp < this.inputOrientation.First.Value.Timestamp)
                this.inputElevations.RemoveFirst();


            // Elevations later than the newest orientation stay queued until a following motion
            // sample arrives.
            while (this.inputElevations.First != null && this.inputOrientation.First != null && this.inputOrientation.First.Next != null)
            {
                var previousOrientation = inputOrientation.First.Value;
                var nextOrientation = inputOrientation.First.Next.Value;

                // With orientations at 10 s and 11 s, an elevation at 10.4 s is corrected with
                // that pair. An elevation at exactly 11 s drops the 10 s sample and waits for one
                // after 11 s.
                if (nextOrientation.Timestamp <= this.inputElevations.First.Value.Timestamp)
                {
                    this.inputOrientation.RemoveFirst();
                    continue;
                }

                await this.Correct(inputElevations.First.Value, previousOrientation, nextOrientation);

                this.inputElevations.RemoveFirst();
            }

            // The marker time is the first still-waiting elevation, or otherwise the later of the
            // cutoff and latestMissingDataSent.
            DateTimeOffset sendMissingFrom = this.inputElevations.First != null
                ? this.inputElevations.First.Value.Timestamp
                : (keepFromTimestamp > latestMissingDataSent)
                    ? keepFromTimestamp
                    : latestMissingDataSent;

            // Year 1 means a MinValue-based time, for example when Lookback is TimeSpan.MaxValue
            // and nothing is waiting, so no marker is sent.
            if (sendMissingFrom.Year != 1)
            {
                await outputBlock.SendAsync(new Point<SeaSurfaceElevationValue>(sendMissingFrom));
            }
        }

        async Task Correct(
            Point<SeaSurfaceElevationValue> datum,
            Point<SpectralSample> previousOrientation,
            Point<SpectralSample> nextOrientation)
        {
            // A missing heave counts as zero, but a missing pitch or roll produces a
            // timestamp-only point instead of a corrected value.
            var interpolatedOrientation = this.InterpolateOrientations(previousOrientation, nextOrientation, datum.Timestamp);

            if (interpolatedOrientation.Heave == null)
            {
                interpolatedOrientation.Heave = 0;
            }

            if (interpolatedOrientation.Pitch == null || interpolatedOrientation.Roll == null)
            {
                await outputBlock.SendAsync(new Point<SeaSurfaceElevationValue>(datum.Timestamp));
            }
            else
            {
                var correctedElevation = this.CorrectElevation(datum.Timestamp, datum.Value, interpolatedOrientation);
                // Null-conditional, because Attach may not have been called.
                elevationsCorrected?.Notify(1);
                await outputBlock.SendAsync(new Point<SeaSurfaceElevationValue>(datum.Timestamp, correctedElevation));
            }
        }

        DateTimeOffset latestMissingDataSent = DateTimeOffset.MinValue;

        App.Recording.INotifier elevationsCorrected;

        /// <summary>
        /// Registers the counter of corrected elevations, flagged when none are corrected.
        /// </summary>
        public void Attach(App.Recording.SourceRegistry registry, string name)
        {
            elevationsCorrected = registry.Register(name, "Motion compensation", "Elevations corrected", v => v == 0);
        }

        /// <summary>
        /// Each input is queued under the shared lock; a timestamp-only point just moves time on.
        /// </summary>
        Task ProcessElevation(Point<SeaSurfaceElevationValue> point) => Enqueue(inputElevations, point);

        Task ProcessMotion(Point<SpectralSample> point) => Enqueue(inputOrientation, point);

        async Task Enqueue<T>(LinkedList<Point<T>> queue, Point<T> point)
        {
            await inputBuffersSync.WaitAsync();
            try
            {
                // Only points whose Type is Off are queued. Any other point still runs Flush with
                // its timestamp.
                if (point.Type == App.Recording.Switch.Off)
                    queue.AddLast(point);
                await Flush(point.Timestamp);
            }
            finally
            {
                // Released in finally so that an exception in Flush cannot block the other input
                // forever.
                inputBuffersSync.Release();
            }
        }

        /// <summary>
        /// System.Numerics matrices act on row vectors, so the product applies from left to right.
        /// The steps move the motion sensor to the origin, undo the yaw offset, apply roll then
        /// pitch, restore yaw, move back, and lift by heave.
        /// </summary>
        SeaSurfaceElevationValue CorrectElevation(DateTimeOffset timestamp, SeaSurfaceElevationValue value, SpectralSample sensorMotion)
        {
            var heave = sensorMotion.Heave.Value * (_mcConfiguration.InvertHeave ? -1 : 1);
            var pitch = sensorMotion.Pitch.Value * (_mcConfiguration.InvertPitch ? -1 : 1);
            var roll = sensorMotion.Roll.Value * (_mcConfiguration.InvertRoll ? -1 : 1);
            // Vertical scale from pitch and roll; pitch 60° with roll 0° gives 0.5.
            var tilt = Math.Cos(pitch * Math.PI / 180.0) * Math.Cos(roll * Math.PI / 180.0);
            var transformation =
                //Move to origo
                Matrix4x4.CreateTranslation(-_mcConfiguration.MotionSensorPosition_m.AsVector3) *

                Matrix4x4.CreateRotationZ((float)(_mcConfiguration.MotionSensorYawOffset_deg * Math.PI / 180.0)) *
                Matrix4x4.CreateRotationY((float)(roll * Math.PI / 180.0)) *
                Matrix4x4.CreateRotationX((float)(pitch * Math.PI / 180.0)) *
                Matrix4x4.CreateRotationZ((float)(-_mcConfiguration.MotionSensorYawOffset_deg * Math.PI / 180.0)) *

                Matrix4x4.CreateTranslation(_mcConfiguration.MotionSensorPosition_m.AsVector3) *
                Matrix4x4.CreateTranslation(0.0f, 0.0f, (float)heave);

            var waveSensorCoordinates = Vector3.Transform(_mcConfiguration.WaveSensorPosition_m.AsVector3, transformation);

            Action<StandardWaveParameters> action = value.Augment;

            if (_mcConfiguration.DraughtKeelPosition_m != null)
            {
                var draughtKeelCoordinates = Vector3.Transform(_mcConfiguration.DraughtKeelPosition_m.AsVector3, transformation);

                // Draught is the sensor height above the transformed keel point plus the
                // tilt-scaled measured elevation.
                var currentDraught = waveSensorCoordinates.Z - draughtKeelCoordinates.Z + value.SurfaceElevation_m * tilt;

                _draughtReal.AddLast(new Point<double>(timestamp, currentDraught));

                // Drops the oldest entries until the window spans less than
                // _draughtInterpolationMinutes.
                while ((_draughtReal.Last.Value.Timestamp - _draughtReal.First.Value.Timestamp) >= TimeSpan.FromMinutes(_draughtInterpolationMinutes))
                    _draughtReal.RemoveFirst();
            }

            // With 10 minutes and an increment of 0.5, the draught is attached once the window
            // covers at least 5 minutes.
            if (_draughtReal.First != null
                && (_draughtReal.Last.Value.Timestamp - _draughtReal.First.Value.Timestamp) >= TimeSpan.FromMinutes(_draughtInterpolationIncrementMinutes * _draughtInterpolationMinutes))
            {
                var draught = _draughtReal.Average(o => o.Value);
                var previousAugment = action;

                // Runs the incoming Augment first, then sets Draught_m to the window average.
                void ProvideDraught(StandardWaveParameters toAugment)
                {
                    previousAugment?.Invoke(toAugment);
                    toAugment.Draught_m = draught;
                }

                action = ProvideDraught;
            }

            // For elevation 2.0, tilt 0.5 and sensor Z 0.3, the normal formula gives 2.0·0.5+0.3 =
            // 1.3 and the inverted one gives (2.0−0.3)/0.5 = 3.4.
            var sea_surface_abovewave_sensor_elevation_m = !_mcConfiguration.InvertCompensation
                ? value.SurfaceElevation_m * tilt + waveSensorCoordinates.Z
                : (value.SurfaceElevation_m - waveSensorCoordinates.Z) / tilt;

            // North and East are set to NaN in every corrected value.
            return new SeaSurfaceElevationValue()
            {
                SurfaceElevation_m = sea_surface_abovewave_sensor_elevation_m,
                North = double.NaN,
                East = double.NaN,
                Augment = action
            };
        }

        /// <summary>
        /// Each channel is interpolated separately, so a null or NaN in either sample makes only
        /// that channel null.
        /// </summary>
        private SpectralSample InterpolateOrientations(Point<SpectralSample> first, Point<SpectralSample> second, DateTimeOffset when)
        {
            SpectralSample interpolatedOrientation = new SpectralSample();
            
            interpolatedOrientation.Roll =
                InterpolateLinear(
                    first.Timestamp,
                    first.Value.Roll,
                    second.Timestamp,
                    second.Value.Roll,
                    when);
            
            interpolatedOrientation.Pitch =
                InterpolateLinear(
                    first.Timestamp,
                    first.Value.Pitch,
                    second.Timestamp,
                    second.Value.Pitch,
                    when);
            
            interpolatedOrientation.Heave =
                InterpolateLinear(
                    first.Timestamp,
                    first.Value.Heave,
                    second.Timestamp ,
                    second.Value.Heave,
                    when);
            
            return interpolatedOrientation;
        }

        private double? InterpolateLinear(DateTimeOffset time1, double? value1, DateTimeOffset time2, double? value2, DateTimeOffset requested)
        {
            if (value1 == null || value2 == null || double.IsNaN(value1.Value) || double.IsNaN(value2.Value))
                return null;
            // Equal timestamps return the first value, which avoids dividing by a zero interval.
            if (time1 == time2)
                return value1;
            // With 2 at 0 s and 4 at 1 s, a request at 0.25 s gives 2 + 2·0.25 = 2.5. Times
            // outside the pair extrapolate.
            return value1.Value + (value2.Value - value1.Value) * (requested - time1).TotalSeconds / (time2 - time1).TotalSeconds;
        }
    }
}
