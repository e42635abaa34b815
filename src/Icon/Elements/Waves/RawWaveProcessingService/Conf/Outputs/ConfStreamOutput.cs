using Hosting;
using Icon.Elements.Common;
using Icon.Elements.Common.Inputs;
using Icon.Elements.Waves.RawWaveProcessingService.Conf.Inputs;
using System.IO;
using System.Collections.Generic;
using Icon.Elements.Common.InputBackup;
using System.Reflection;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using System.Xml.Serialization;

namespace Icon.Elements.Waves.RawWaveProcessingService.Conf.Outputs {
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public abstract class ConfStreamOutput<T> : ConfOutput<T> {
        private class Output<T1> : DriverSetup<T1> {
            public ITargetBlock<Point<T1>> Block { get; set; } = null!;
            public Task Completion { get; set; } = null!;
            public DriverSetup Setup { get; set; } = null!;
            public App.Recording.ITargetRegistry InputSource() => Setup;
        }

        /// <summary>
        /// Exactly one driver element, picked by name. If it is omitted, Driver stays null despite
        /// the null-forgiving initializer.
        /// </summary>
        [XmlElement("Serial", typeof(ConfSerialStreamOutputDriver))]
        [XmlElement("File", typeof(ConfFileStreamOutputDriver))]
        [XmlElement("TcpConnect", typeof(ConfTcpConnectStreamOutputDriver))]
        [XmlElement("Ref", typeof(ConfStreamOutputDriverRef))]
        public ConfStreamOutputDriver Driver { get; set; } = null!;

        /// <summary>
        /// Header bytes supplied by each subclass. Several subclasses return an empty array,
        /// meaning no header.
        /// </summary>
        protected abstract byte[] FileHeader { get; }

        /// <summary>
        /// The format's serializer, which turns each point into the bytes the driver sends.
        /// </summary>
        protected abstract IPropagatorBlock<Point<T>, Point<App.Recording.FileEntry>> CreateSerializer(IResolver ctx);

        /// <summary>
        /// Builds the driver (a Ref finds the shared driver by its to name) and puts the format's
        /// serializer in front of it. Completing the output completes its own driver only.
        /// </summary>
        public override DriverSetup<T> GetOutput(IResolver ctx) {
            var setup = new DriverSetup(new InputBackupConfigurationV2 { Drivers = new List<ConfStreamOutputDriver> { Driver } }, FileHeader, ctx.Source.Handler);
            var serializer = CreateSerializer(ctx);
            foreach (var target in setup.Targets)
                serializer.LinkTo(target);
            var completion = serializer.Completion.ContinueWith(task => { setup.Stop(); return setup.Completion; }).Unwrap();
            return new Output<T> { Block = serializer, Completion = completion, Setup = setup };
        }
    }
}
