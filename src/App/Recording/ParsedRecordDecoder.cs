/*
 * Adapts NMEA sentences to a typed decoder. FindFrame locates a sentence and reports discards.
 * ParseAsync parses the sentence and asks the subclass's TryParseValue for a value. Attach adds
 * discard, success and error counters to the base ones. A parsed value is stamped with now, the
 * time handed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Icon.Elements.Common;
using Icon.Elements.Common.Data;
using Icon.Elements.Common.Drivers;

namespace App.Recording
{
    public abstract class ParsedRecordDecoder<T> : StatusInput<T>
    {
        private INotifier discard_log;
        private INotifier success_log;
        private INotifier error_log;

        protected abstract bool TryParseValue(NmeaSentence sentence, out T value);

        protected override async Task ParseAsync(LinkedList<Point<T>> target, string data, DateTimeOffset now)
        {
            NmeaSentence sentence = NmeaSentence.Parse(data);
            if (sentence == null)
            {
                error_log?.Notify(1);
                return;
            }
            // Only a successful conversion marks the input updated and emits a point; a false
            // return counts one error and emits nothing.
            if (TryParseValue(sentence, out T value))
            {
                MarkUpdated(now);
                success_log?.Notify(1);
                target.AddLast(new Point<T>(now, value));
            }
            else
            {
                error_log?.Notify(1);
            }
        }

        protected override LineSpan FindFrame(string data)
        {
            int discarded;
            // The discard count is reported on every call, zero included, and its counter flags
            // only non-zero values.
            LineSpan result = NmeaSentence.TryFindSentence(data, out discarded);
            discard_log?.Notify(discarded);
            return result;
        }

        protected override TimeSpan GetTimeout()
        {
            // The timeout is fixed at one second, unlike the configured timeouts of the timestamp
            // decoders.
            return TimeSpan.FromSeconds(1d);
        }

        /// <summary>
        /// Overrides the base Attach so the three extra counters are registered along with the base
        /// ones, also where the decoder is held as its base type.
        /// </summary>
        public override void Attach(SourceRegistry host, string portId, string groupName)
        {
            // Base counters are registered first. The success counter is flagged when zero, and
            // the other two when non-zero.
            base.Attach(host, portId, groupName);
            discard_log = host.Register(groupName, portId, Resources2.StringTable.GetText59(), value => value != 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
            success_log = host.Register(groupName, portId, Resources2.StringTable.GetText60(), value => value == 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
            error_log = host.Register(groupName, portId, Resources2.StringTable.GetText61(), value => value != 0, Resources2.StringTable.GetText3(), Resources2.StringTable.GetText3());
        }

        protected ParsedRecordDecoder()
        {
        }
    }
}
