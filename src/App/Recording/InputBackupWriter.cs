/*
 * Appends the content of incoming entries to backup files under BaseDir. The path is built from
 * the sanitized entry name plus the FileNameFormat rendering of the timestamp, and a timing file
 * can sit beside each data file. Entries arrive one at a time through an ActionBlock, so Store
 * never runs concurrently and the open-file state lives in plain fields. When the block completes,
 * CleanUp closes whatever files are still open.
 */
using System;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using Icon.Elements.Common.InputBackup;

namespace App.Recording
{
    public class InputBackupWriter : IPointTarget< FileEntry >
    {
        private readonly ActionBlock< Point< FileEntry > > Input;

        public ITargetBlock< Point< FileEntry > > Target => Input;

        private readonly InputBackupConfiguration Configuration;
        private readonly byte[] Header;
        private Task completion;
        private string currentFileName;
        private FileStream fileStream;
        private BinaryWriter timingFile;
        private DateTimeOffset? lastTimingValueWritten;

        public InputBackupWriter( InputBackupConfiguration configuration, byte[] header = null )
        {
            Configuration = configuration;
            Header = header ?? Array.Empty< byte >();
            // A bounded capacity of 1 makes senders wait while an entry is being stored, so
            // back-pressure reaches the source.
            Input = new ActionBlock< Point< FileEntry > >( Store, new ExecutionDataflowBlockOptions { BoundedCapacity = 1 } );
            // Completion finishes only after CleanUp has run.
            completion = Input.Completion.ContinueWith( CleanUp );
        }

        public Task Completion => completion;

        private void Store( Point< FileEntry > value )
        {
            // Only Switch.Off entries with content are stored; empty entries are skipped.
            if( value.Type != Switch.Off || value.Value.Content.Length == 0 ) return;

            var fileName = value.Timestamp.ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture );
            TimeSpan timeout;
            // Finds the smallest unit whose one-step change alters the file name and sets a
            // staleness timeout of two such units. Both the step back and the step forward must
            // change the name, so a timestamp right at a boundary still picks the right unit. For
            // a format ending at the hour, a millisecond, second or minute step keeps the name but
            // an hour step changes it, giving 2 hours. Months give 60 days, years 1200 days, and
            // no time part gives MaxValue.
            if( fileName != value.Timestamp.AddMilliseconds( -1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddMilliseconds( 1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromMilliseconds( 2d );
            else if( fileName != value.Timestamp.AddSeconds( -1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddSeconds( 1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromSeconds( 2d );
            else if( fileName != value.Timestamp.AddMinutes( -1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddMinutes( 1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromMinutes( 2d );
            else if( fileName != value.Timestamp.AddHours( -1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddHours( 1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromHours( 2d );
            else if( fileName != value.Timestamp.AddDays( -1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddDays( 1d ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromDays( 2d );
            else if( fileName != value.Timestamp.AddMonths( -1 ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddMonths( 1 ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromDays( 60d );
            else if( fileName != value.Timestamp.AddYears( -1 ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) && fileName != value.Timestamp.AddYears( 1 ).ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) )
                timeout = TimeSpan.FromDays( 1200d );
            else
                timeout = TimeSpan.MaxValue;

            // Backup pathname
            var pathname = Path.Combine( Configuration.BaseDir, value.Value.Name = FileEntry.SanitizeFileName( value.Value.Name ), value.Timestamp.ToString( Configuration.FileNameFormat, CultureInfo.InvariantCulture ) );

            // The formatted timestamp may hold folders of its own, so the full parent directory is
            // created. The entry's Name is also replaced by its sanitized form while the path is
            // built.
            Directory.CreateDirectory( Path.GetDirectoryName( pathname ) );

            // A new path closes the current data and timing files before the next pair is opened.
            if( pathname != currentFileName ) // New file
            {
                if( fileStream != null )
                {
                    fileStream.Dispose();
                    fileStream = null;
                    currentFileName = null;
                }

                if( timingFile != null )
                {
                    timingFile.Dispose();
                    timingFile = null;
                    lastTimingValueWritten = null;
                }

                try
                {
                    // A file counts as old when it is missing, when its last write is further back
                    // than the timeout, or when that check throws. Old files are recreated empty;
                    // others are appended to. With a two-hour timeout, a file with the same name
                    // last written three hours ago is overwritten.
                    var fileIsOld = false;
                    try { fileIsOld = !File.Exists( pathname ) || DateTime.Now - File.GetLastWriteTime( pathname ) > timeout; }
                    catch { fileIsOld = true; }
                    if( fileIsOld )
                    {
                        fileStream = new FileStream( pathname, FileMode.Create, FileAccess.Write, FileShare.Read );
                        if( Configuration.CreateTimingFiles )
                        {
                            var stream = new FileStream( pathname + Resources2.StringTable.GetText50(), FileMode.Create, FileAccess.Write, FileShare.Read );
                            timingFile = new BinaryWriter( stream );
                        }
                    }
                    else
                    {
                        fileStream = new FileStream( pathname, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read );
                        fileStream.Seek( 0, SeekOrigin.End );
                        if( Configuration.CreateTimingFiles )
                        {
                            var stream = new FileStream( pathname + Resources2.StringTable.GetText50(), FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read );
                            stream.Seek( 0, SeekOrigin.End );
                            timingFile = new BinaryWriter( stream );
                        }
                    }
                    // Set only after opening succeeds. An opening failure is swallowed and leaves
                    // currentFileName null, so the next entry tries to open again.
                    currentFileName = pathname;
                }
                catch {  }
            }

            if( fileStream != null )
            {
                // The header is written only at the start of an empty file, so an appended file
                // does not get a second header.
                if( fileStream.Position == 0 ) fileStream.Write( Header, 0, Header.Length );
                fileStream.Write( value.Value.Content, 0, value.Value.Content.Length );
                fileStream.Flush();
            }

            if( timingFile != null )
            {
                // An absolute record, a 0 byte followed by the 64-bit Unix millisecond time, is
                // written first and whenever more than 65535 ms have passed. This keeps the 16-bit
                // differences that follow from overflowing.
                if( !lastTimingValueWritten.HasValue || value.Timestamp.ToUnixTimeMilliseconds() - lastTimingValueWritten.Value.ToUnixTimeMilliseconds() > UInt16.MaxValue )
                {
                    timingFile.Write( (byte)0 );
                    timingFile.Write( value.Timestamp.ToUnixTimeMilliseconds() );
                    lastTimingValueWritten = value.Timestamp;
                }
                // Content is split into chunks of up to 255 bytes, each recorded as a length byte
                // and a millisecond difference. A chunk length is never 0, which keeps it distinct
                // from the absolute marker. Only the first chunk can carry a non-zero difference:
                // 600 bytes arriving 40 ms after the last record give (255, 40), (255, 0), (90,
                // 0).
                for( var i = 0; i < value.Value.Content.Length; i += 255 )
                {
                    var diff = (UInt16)( value.Timestamp.ToUnixTimeMilliseconds() - lastTimingValueWritten.Value.ToUnixTimeMilliseconds() );
                    timingFile.Write( (byte)Math.Min( 255, value.Value.Content.Length - i ) );
                    timingFile.Write( diff );
                    lastTimingValueWritten = value.Timestamp;
                }
                timingFile.Flush();
            }
        }

        /// <summary>
        /// Runs after the block completes, whether it finished normally or faulted.
        /// </summary>
        private void CleanUp( Task task )
        {
            if( fileStream != null )
            {
                fileStream.Dispose();
                fileStream = null;
            }

            if( timingFile != null )
            {
                timingFile.Dispose();
                timingFile = null;
                lastTimingValueWritten = null;
            }
        }
    }
}
