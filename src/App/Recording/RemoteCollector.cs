/*
 * Holds a write-only JSON converter that prints formattable values with a fixed format string, and
 * a router that fans points out to per-name target blocks. FileRouter takes points on a bounded
 * intake block, creates a target through CreateTarget the first time a value point's name appears,
 * forwards the point there, then sends a timestamp-only marker to every known target; completion
 * of the intake completes all targets.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Threading.Tasks.Dataflow;
using Icon.Elements.Common;
using Newtonsoft.Json;
using System.Globalization;
using System.Diagnostics;
namespace App.Recording
{
    public class FormatConverter:JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // The formatted text is written unquoted, so the format must yield a valid JSON token;
            // with format "F2", 3.14159 is written as 3.14.
            writer.WriteRawValue(((IFormattable)value).ToString(this.Format, CultureInfo.InvariantCulture));
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(IFormattable).IsAssignableFrom(objectType);
        }

        public override bool CanRead
        {
            get { return false; }
        }
        readonly string Format;
        public FormatConverter(string format)
        {
            this.Format = format;
        }
    }
    public abstract class FileRouter
    {
        protected abstract ITargetBlock<Point<FileEntry>> CreateTarget(string directory);
        public ActionBlock<Point<FileEntry>> Intake { get => intake; private set => intake = value; }
        /// <summary>
        /// Touched only from HandleNotification, which the ActionBlock runs one point at a time,
        /// and from CompleteHandler once the intake has finished.
        /// </summary>
        private Dictionary<string, ITargetBlock<Point<FileEntry>>> DeviceBlocks = new Dictionary<string, ITargetBlock<Point<FileEntry>>>();
        private ActionBlock<Point<FileEntry>> intake;
        public FileRouter()
        {
            Intake = new ActionBlock<Point<FileEntry>>(HandleNotification, new ExecutionDataflowBlockOptions() { BoundedCapacity = 100 });
            Intake.Completion.ContinueWith(CompleteHandler);
        }

        async Task HandleNotification(Point<FileEntry> notificationPoint)
        {
            if (notificationPoint.Type == Switch.Off)
            {
                // A failed creation is logged and not cached, so the next point with that name
                // tries again.
                if (!DeviceBlocks.TryGetValue(notificationPoint.Value.Name, out var deviceBlock))
                {
                    try
                    {
                        deviceBlock = CreateTarget(notificationPoint.Value.Name);
                    }
                    catch (Exception e)
                    {
                        Trace.TraceError("Notification directory " + notificationPoint.Value.Name + " failed" + e.ToString());
                        deviceBlock = null;
                    }
                    if (deviceBlock != null)
                        DeviceBlocks[notificationPoint.Value.Name] = deviceBlock;
                }
                if (deviceBlock != null)
                    await deviceBlock.SendAsync(notificationPoint);
            }
            // Markers go out for value and marker points alike, including to the target that just
            // received the value, so every target sees time advance.
            foreach (var deviceBlock in DeviceBlocks.Values)
            {
                await deviceBlock.SendAsync(new Point<FileEntry>(notificationPoint.Timestamp));
            }
        }
        void CompleteHandler(Task completion)
        {
            foreach (var deviceBlock in DeviceBlocks.Values)
            {
                deviceBlock.Complete();
            }
        }
    }

}
