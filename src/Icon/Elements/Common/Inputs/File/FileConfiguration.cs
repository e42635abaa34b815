/*
 * Holds the path of the file to be read.
 */
namespace Icon.Elements.Common.Inputs.File
{
    public class FileConfiguration
    {
        public string Path { get; set; }
    }
}
