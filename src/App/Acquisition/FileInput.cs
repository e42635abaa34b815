using System.IO;
using App.Recording;
using Icon.Elements.Common.Inputs.File;

namespace App.Acquisition
{
    /// <summary>
    /// Reads a file once through a stream reader; the entry name is the file name without its
    /// directory.
    /// </summary>
    public class FileInput : ReaderSourceBase
    {
        private FileConfiguration Configuration;
        private StreamReaderWorker workerStream;
        private FileStream fileStream;

        public FileInput( FileConfiguration configuration, SourceRegistry registry, string deviceHash )
        : base( registry, deviceHash ) => Configuration = configuration;

        public override void Start()
        {
            base.Start();

            // Throws if the file cannot be opened, and then Stop has no reader to stop.
            fileStream = File.OpenRead( Configuration.Path );

            workerStream = CreateReader( Path.GetFileName( Configuration.Path ), fileStream );
        }

        public override void Stop()
        {
            workerStream?.Stop();
            fileStream?.Dispose();
            base.Stop();
        }
    }
}
