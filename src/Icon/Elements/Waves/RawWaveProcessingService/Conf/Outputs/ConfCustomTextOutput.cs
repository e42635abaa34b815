/*
 * Text output for any point type, with a header template and a per-point format both taken from
 * configuration.
 */
using Hosting;
using Icon.Elements.Common;
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Threading.Tasks.Dataflow;
using SmartFormat;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class ConfCustomTextOutput<T> : ConfStreamOutput<T> {
        public string Header { get; set; } = "";
        public string Format { get; set; } = "";

        /// <summary>
        /// Formatted with no arguments under the invariant culture, so the header does not depend
        /// on the machine's locale.
        /// </summary>
        protected override byte[] FileHeader =>
            Encoding.UTF8.GetBytes(Smart.Format(CultureInfo.InvariantCulture, Header));

        /// <summary>
        /// Format is handed to PropertyMapper, which builds each point's text from it.
        /// </summary>
        protected override IPropagatorBlock<Point<T>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx) => new Pipeline.PropertyMapper<T>(ctx.Name, Format).GetBlock();
    }
}
