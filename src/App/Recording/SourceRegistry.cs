/*
 * Keeps event counters in a three-level tree of named groups, named channels within each group,
 * and ordered counter lists within each channel, and periodically writes out and resets their
 * counts. Register creates the group and the channel on first use, then appends a new counter and
 * returns it as INotifier, so registering the same label twice gives two separate counters.
 * Callers increment counters through Notify. Flush walks groups, channels and counters, and each
 * counter zeroes its count and writes one line to one of two writers chosen by its predicate.
 * Register and Flush share one lock on the group dictionary, while Notify uses only Interlocked.
 */
namespace App.Recording
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;

    public class CounterEntry : INotifier
    {
        private readonly SourceChannel _channel;

        private readonly string _label;

        /// <summary>
        /// Receives the count taken at flush time; true sends the line to the matching writer,
        /// false to the other one.
        /// </summary>
        private readonly Predicate<long> _eventCountToCategory;

        private long _count;

        public SourceChannel GetChannel()
        {
            return _channel;
        }

        public string GetLabel()
        {
            return _label;
        }

        public Predicate<long> GetFilter()
        {
            return _eventCountToCategory;
        }

        public CounterEntry(SourceChannel channel, string label, Predicate<long> eventCountToCategory)
        {
            _channel = channel;
            // The replacements keep these characters out of the written label; for example
            // "a(b)/c#1" becomes "a[b]_c_1".
            _label = label
                .Replace('(', '[')
                .Replace(')', ']')
                .Replace('#', '_')
                .Replace('\\', '_')
                .Replace('/', '_');
            _eventCountToCategory = eventCountToCategory;
        }

        public void Notify(int incrementBy)
        {
            // Interlocked keeps concurrent increments from being lost; a negative increment lowers
            // the count.
            Interlocked.Add(ref _count, incrementBy);
        }

        public void Flush(TextWriter matchingTextWriter, TextWriter otherTextWriter)
        {
            // The read and the reset happen in one step, so increments made during a flush are
            // counted in the next one. A zero count still produces a line.
            var currentCount = Interlocked.Exchange(ref _count, 0);
            (GetFilter()(currentCount) ? matchingTextWriter : otherTextWriter)
                .WriteLine(Resources2.StringTable.GetText70(), GetChannel().GetGroup().GetName(), GetLabel(), GetChannel().GetName(), currentCount);
        }
    }

    public class SourceGroup
    {
        private readonly string _name;
        private readonly string _category;

        public string GetName()
        {
            return _name;
        }

        public string GetCategory()
        {
            return _category;
        }

        private readonly Dictionary<string, SourceChannel> _channels = new Dictionary<string, SourceChannel>();

        public SourceGroup(string groupName, string category)
        {
            _name = groupName;
            _category = category;
        }

        public void AddChannel(string channelName, string kind)
        {
            // An existing channel keeps the kind it was created with; a later kind for the same
            // name is ignored.
            if (!_channels.ContainsKey(channelName))
            {
                _channels[channelName] = new SourceChannel(this, channelName, kind);
            }
        }

        /// <summary>
        /// Has no lock of its own and relies on Register holding the registry lock.
        /// </summary>
        public INotifier AddEntry(string label, string channelName, Predicate<long> eventCountToCategory, string kind)
        {
            if (!_channels.ContainsKey(channelName))
            {
                _channels[channelName] = new SourceChannel(this, channelName, kind);
            }

            return _channels[channelName].AddCounter(label, eventCountToCategory);
        }

        public void Flush(TextWriter matchingTextWriter, TextWriter otherTextWriter)
        {
            foreach (var channel in _channels.Values)
            {
                channel.Flush(matchingTextWriter, otherTextWriter);
            }
        }
    }

    public class SourceChannel
    {
        private readonly SourceGroup _group;
        private readonly string _name;
        private readonly string _kind;

        public SourceGroup GetGroup()
        {
            return _group;
        }

        public string GetName()
        {
            return _name;
        }

        public string GetKind()
        {
            return _kind;
        }

        /// <summary>
        /// The linked list keeps counters in registration order, which is the order Flush writes
        /// them.
        /// </summary>
        private readonly LinkedList<CounterEntry> _counters =
            new LinkedList<CounterEntry>();
        public SourceChannel(SourceGroup group, string channelName, string kind)
        {
            _group = group;
            _name = channelName;
            _kind = kind;
        }

        public CounterEntry AddCounter(string label, Predicate<long> eventCountToCategory)
        {
            var counter = new CounterEntry(this, label, eventCountToCategory);
            _counters.AddLast(counter);
            return counter;
        }

        public void Flush(TextWriter matchingTextWriter, TextWriter otherTextWriter)
        {
            foreach (var counter in _counters)
            {
                counter.Flush(matchingTextWriter, otherTextWriter);
            }
        }
    }

    public class SourceRegistry
    {
        /// <summary>
        /// The dictionary also serves as the lock object for Register and Flush.
        /// </summary>
        private readonly Dictionary<string, SourceGroup> _groups = new Dictionary<string, SourceGroup>();

        public INotifier Register(string groupName, string label, string channelName, Predicate<long> eventCountToCategory, string groupCategory = "", string channelKind = "")
        {
            lock (_groups)
            {
                if (!_groups.TryGetValue(groupName, out var groupValue))
                {
                    // The category comes from the first registration of a group name; categories
                    // passed later are ignored.
                    groupValue = _groups[groupName] = new SourceGroup(groupName, groupCategory);
                }
                return groupValue.AddEntry(label, channelName, eventCountToCategory, channelKind);
            }
        }

        public void Flush(TextWriter matchingTextWriter, TextWriter otherTextWriter)
        {
            // The lock is held while every line is written, so Register calls wait until the flush
            // finishes.
            lock (_groups)
            {
                foreach (var group in _groups.Values)
                {
                    group.Flush(matchingTextWriter, otherTextWriter);
                }
            }
        }
    }
}
