/*
 * Configures motion compensation for one wave source: the motion decoder kinds, draught and lag
 * settings, and sensor positions, plus the inherited inputs and encodings that carry the motion
 * data. LinkMotion wires these into a dataflow chain for one pipeline, ending at the corrector's
 * motion block.
 */
using Icon.Elements.Waves.MotionCorrection;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.MotionDrivers;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Serialization;
using System.Threading.Tasks.Dataflow;
using Hosting;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfMotionCompensation : ConfDecodingInput {
        /// <summary>
        /// Several kinds may be listed, but LinkMotion uses only the first.
        /// </summary>
        [XmlArrayItem("EMAttitude", typeof(ConfEMAttitudeDriver))]
        [XmlArrayItem("MRU", typeof(ConfMRUDriver))]
        [XmlArrayItem("PANZHRPNmea", typeof(ConfPANZHRPNmeaDriver))]
        [XmlArrayItem("PHTRHNmea", typeof(ConfPHTRHNmeaDriver))]
        [XmlArrayItem("PRDIDNmea", typeof(ConfPRDIDNmeaDriver))]
        [XmlArrayItem("PSIMSNSNmea", typeof(ConfPSIMSNSNmeaDriver))]
        [XmlArrayItem("PSMCC", typeof(ConfPSMCCDriver))]
        [XmlArrayItem("PSXN", typeof(ConfPSXNDriver))]
        [XmlArrayItem("TSS1", typeof(ConfTSS1Driver))]
        public List<ConfMotionDriver> Driver { get; set; } = null!;
        /// <summary>
        /// Defaults apply when the XML leaves the element out: 0.9 here, 30 minutes and 0 seconds
        /// below, with units as the names give them.
        /// </summary>
        public double DraughtMinDataPortion { get; set; } = 0.9;
        public double DraughtAveragingPeriod_Minutes { get; set; } = 30;
        public double WaveDataLag_Seconds { get; set; } = 0;
        /// <summary>
        /// Passed as is.
        /// </summary>
        public MotionCorrectionConfiguration SensorPositions { get; set; } = null!;

        /// <summary>
        /// Feeds the corrector's motion input: every input passes its data through this section's
        /// decoders to the first driver, whose motion samples are checked by a PointFilter before
        /// they reach the corrector.
        /// </summary>
        public void LinkMotion(WaveSourcePipeline pipeline, Pipeline.WaveMotionCorrector corrector) {
            // Source and Name come from the pipeline, so all blocks here share its registry and
            // name.
            var ctx = pipeline.Source;
            var name = pipeline.Name;
            // Only Driver[0] is used; an empty list makes the indexer throw.
            var driver = Driver[0].GetDriver();
            driver.Attach(ctx.Handler.Context(), name, ctx.Label);
            var filter = new Pipeline.PointFilter(new Pipeline.RangeBounds());
            filter.Bind(ctx.Handler.Context(), name);
            // With PropagateCompletion, completing the driver completes the filter, which then
            // completes the corrector's motion block.
            var link = new DataflowLinkOptions { PropagateCompletion = true };
            driver.Propagator.LinkTo(filter.Output, link);
            filter.Output.LinkTo(corrector.GetMotionBlock(), link);
            // entry is the block AddDecoders returns for this section with the driver at its end;
            // inputs send to it, not to the driver directly.
            var entry = pipeline.AddDecoders(driver.Propagator, this);
            // Inputs get their target only after driver, filter and corrector are linked; a Ref
            // input adds one more target to a shared source.
            foreach (var inputConfig in Inputs) {
                var input = inputConfig.GetInput(ctx);
                ctx.Handler.Bind(input);
                input.Targets.Add(entry);
            }
        }
    }
}
