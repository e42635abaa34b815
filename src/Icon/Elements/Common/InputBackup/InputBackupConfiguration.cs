/*
 * Settings for the backup writer: the target directory, the timestamp format used for file names,
 * and whether timing files are written.
 */
namespace Icon.Elements.Common.InputBackup
{
    public class InputBackupConfiguration
    {
        public string BaseDir { get; set; }

        public string FileNameFormat { get; set; }

        public bool CreateTimingFiles { get; set; }
    }
}
