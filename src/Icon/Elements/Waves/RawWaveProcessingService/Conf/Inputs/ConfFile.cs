using App.Recording;
using App.Acquisition;
using Hosting;
using Icon.Elements.Common.Inputs.File;
using System.Reflection;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfFile : ConfInput {
        public FileConfiguration Configuration { get; set; } = null!;
        /// <summary>
        /// Each call creates a new file source, passing the handler's registry and the context
        /// label.
        /// </summary>
        public override ITargetRegistry GetInput(ISource ctx) => new FileInput(Configuration, ctx.Handler.Context(), ctx.Label);
    }
}
