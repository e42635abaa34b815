// Stand-in for WMI (System.Management), which throws under Mono. It knows one machine: this one's
// processor, read from /proc/cpuinfo, and, behind it, a plain stand-in for the licence token device,
// and answers "SELECT * FROM <Class> [WHERE <Property>='<value>']".
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObject
    {
        readonly Dictionary<string, object> _properties = new Dictionary<string, object>();

        internal ManagementObject(string className, params string[] namesAndValues)
        {
            ClassName = className;
            for (int i = 0; i < namesAndValues.Length; i += 2)
                _properties[namesAndValues[i]] = namesAndValues[i + 1];
        }

        internal string ClassName { get; }

        /// <summary>A property the object does not have reads as null.</summary>
        public object this[string propertyName] => _properties.TryGetValue(propertyName, out var value) ? value : null;
    }

    public class ManagementObjectCollection : IEnumerable<ManagementObject>
    {
        readonly List<ManagementObject> _objects;
        internal ManagementObjectCollection(IEnumerable<ManagementObject> objects) { _objects = objects.ToList(); }
        public int Count => _objects.Count;
        public IEnumerator<ManagementObject> GetEnumerator() => _objects.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ManagementObjectSearcher
    {
        // This machine: its processor, and the token device found through it.
        static readonly ManagementObject[] Machine =
        {
            new ManagementObject("Win32_Processor", "DeviceID", "CPU0", "ProcessorId", ProcessorId(),
                "SocketDesignation", "U3E1", "UniqueId", "CPU0"),
            new ManagementObject("Win32_PnPEntity", "ProcessorUniqueId", "CPU0", "UniqueId", "USB-TOKEN-0",
                "ProcessorId", "TOKEN-5F2A-0001"),
        };

        // The identifying fields of the first processor in /proc/cpuinfo (x86 or Arm), each as hex.
        static string ProcessorId()
        {
            var identifying = new[] { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU variant", "CPU part", "CPU revision" };
            var fields = File.ReadLines("/proc/cpuinfo").TakeWhile(line => line.Trim().Length != 0)
                .Select(line => line.Split(new[] { ':' }, 2)).Where(pair => pair.Length == 2)
                .GroupBy(pair => pair[0].Trim()).ToDictionary(group => group.Key, group => group.First()[1].Trim());
            return string.Concat(identifying.Where(fields.ContainsKey).Select(name => Hex(fields[name])));
        }

        // "0x41" and "6" are numbers; other text, such as "GenuineIntel", gives its characters' codes.
        static string Hex(string value) =>
            value.StartsWith("0x") ? long.Parse(value.Substring(2), NumberStyles.HexNumber).ToString("X2")
            : long.TryParse(value, out var number) ? number.ToString("X2")
            : string.Concat(value.Select(c => ((int)c).ToString("X2")));

        static readonly Regex Query = new Regex(@"^SELECT \* FROM (\w+)(?: WHERE (\w+)\s*=\s*'([^']*)')?$", RegexOptions.IgnoreCase);

        readonly string _query;

        public ManagementObjectSearcher(string queryString) { _query = queryString; }

        public ManagementObjectCollection Get()
        {
            var m = Query.Match(_query.Trim());
            if (!m.Success) throw new ManagementException("Invalid query");
            return new ManagementObjectCollection(Machine.Where(o => o.ClassName == m.Groups[1].Value
                && (!m.Groups[2].Success || Equals(o[m.Groups[2].Value], m.Groups[3].Value))));
        }
    }

    public class ManagementException : Exception
    {
        public ManagementException(string message) : base(message) { }
    }
}
