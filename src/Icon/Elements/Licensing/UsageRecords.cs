using System;
using System.Collections.Generic;
using System.Reflection;

namespace Icon.Elements.Licensing
{
    /// <summary>
    /// One span of licensed use. Property names form the usage server's JSON wire format.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class UsageRecord
    {
        public string license { get; set; }
        public string hash { get; set; }
        public string tag { get; set; }
        public DateTimeOffset start_time { get; set; }
        public DateTimeOffset end_time { get; set; }
    }

    /// <summary>
    /// One batch of usage records, posted deflated to the usage server.
    /// </summary>
    [Obfuscation(ApplyToMembers = true, Exclude = true)]
    public class RecordUsageRequest
    {
        public List<UsageRecord> records { get; set; }
    }
}
