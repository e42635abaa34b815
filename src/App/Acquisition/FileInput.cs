/*
 * Opens the configured file for reading in Start and hands the stream to a reader created by the
 * base class, which names it after the file name without its directory. Stop stops that reader,
 * closes the stream and then runs the base shutdown.
 */
using System.IO;
using App.Recording;
using Icon.Elements.Common.Inputs.File;

namespace App.Acquisition
{
    public class FileInput : ReaderSourceBase
    {
        private FileConfiguration Configuration;
        private StreamReaderWorker reader;
        private FileStream fileStream;

        public FileInput( FileConfiguration configuration, SourceRegistry registry, string topic )
        : base( registry, topic ) => Configuration = configuration;

        public override void Start()
        {
            base.Start();

            // Throws if the file cannot be opened, and then Stop has no reader to stop.
            fileStream = File.OpenRead( Configuration.Path );

            reader = CreateReader( Path.GetFileName( Configuration.Path ), fileStream );
        }

        public override void Stop()
        {
            reader?.Stop();
            fileStream?.Dispose();
            base.Stop();
        }
    }
}
