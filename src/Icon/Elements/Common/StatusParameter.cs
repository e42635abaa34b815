/*
 * Label and Value read through getter delegates on each access, and assigning either replaces its
 * delegate with one returning that constant; JSON serialization sees the computed values, not the
 * delegates.
 */
using System;
using App.Recording;
using System.Threading.Tasks.Dataflow;
using System.Resources;
using Newtonsoft.Json;
namespace Icon.Elements.Common
{
    public class StatusParameter
    {
        [JsonIgnore]
        public Func<String> LabelGetter { get; set; }
        public String Label { get => LabelGetter(); set => LabelGetter = () => value; }

        [JsonIgnore]
        public Func<StatusValue> ValueGetter { get; set; }
        public StatusValue Value { get => ValueGetter(); set => ValueGetter = () => value; }
    }
    public class StatusValue
    {
        public String Value { get; set; }
        public String ShortValue { get; set; }
        public Stage Level { get; set; }
    }
}
