/*
 * Base of every output kind in the module's output lists; GetOutput builds the DriverSetup that
 * takes points of type T.
 */
using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using System.Reflection;
using System.Threading.Tasks.Dataflow;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfOutput<T> {
        public abstract DriverSetup<T> GetOutput(IResolver ctx);
    }
}
