/*
 * Holds a named byte payload and turns arbitrary text into a usable file name. Invalid file-name
 * characters act as split points, the pieces are rejoined with underscores and trailing dots
 * removed, and a name starting with a reserved device name such as CON or COM1 gets an underscore
 * prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.IO.Ports;
namespace App.Recording
{
    public class FileEntry
    {
        public string Name;
        public byte[] Content;

        /// <summary>
        /// Returns an entry with a fresh byte array, so writing to one entry's Content leaves the
        /// other unchanged; a null Content throws here.
        /// </summary>
        public FileEntry Copy()
        {
            var bytes = new byte[Content.Length];
            Buffer.BlockCopy(Content, 0, bytes, 0, Content.Length);
            return new FileEntry { Name = Name, Content = bytes };
        }
        public static string SanitizeFileName(string name)
        {
            if (name == null)
                return "none";

            const string sepChar = "_";

            var invalidChars = Path.GetInvalidFileNameChars();
            // Empty pieces are dropped, so runs of invalid characters collapse to one underscore
            // and leading or trailing ones vanish: "a//b." becomes "a_b".
            var sanitized = String.Join(sepChar, name.Split(invalidChars, StringSplitOptions.RemoveEmptyEntries)).TrimEnd('.');

            // The test is a prefix match on the upper-cased name, so "console" becomes "_console";
            // once prefixed, the name starts with an underscore and no further entry matches.
            foreach (var invalidFileName in invalidFileNames)
            {
                if (sanitized.ToUpperInvariant().StartsWith(invalidFileName))
                {
                    sanitized = sepChar + sanitized;
                }
            }
            return sanitized;
        }

        static HashSet<string> invalidFileNames = new HashSet<string>
                                                {
                                                    "CON", "PRN", "AUX", "NUL",
                                                    "COM1", "LPT1",
                                                    "COM2", "LPT2",
                                                    "COM3", "LPT3",
                                                    "COM4", "LPT4",
                                                    "COM5", "LPT5",
                                                    "COM6", "LPT6",
                                                    "COM7", "LPT7",
                                                    "COM8", "LPT8",
                                                    "COM9", "LPT9",
                                                };
    }

}
