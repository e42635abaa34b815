/*
 * Base for decoders that report a status parameter based on when data was last received.
 * MarkUpdated records a receive time and rebuilds the status getter. TryParseTimestamp rebuilds
 * the getter with the current time and always reports success. The status starts Closed and
 * becomes Active or Suspended once a time is recorded.
 */
using System;
using Icon.Elements.Common;

namespace App.Recording
{
    public abstract class StatusInput< T0 > : BufferedDecoder< T0 >, IPointPropagator< T0 >
    {
        private DateTimeOffset? lastTimeReceived;
        public StatusParameter status;

        protected abstract string Label();

        public StatusInput()
        {
            // ValueGetter stays unset until UpdateStatus first runs; until then the status shows
            // this fixed Closed value.
            status = new StatusParameter { LabelGetter = StatusLabel, Value = new StatusValue { Level = Stage.Closed } };
        }

        protected void MarkUpdated( DateTimeOffset timestamp )
        {
            lastTimeReceived = timestamp;
            this.UpdateStatus( timestamp );
        }

        private void UpdateStatus( DateTimeOffset nowUtc )
        {
            // The local copy is what the closures capture, so a later MarkUpdated does not alter a
            // getter that was already built.
            var lastReceived = lastTimeReceived;
            if( lastReceived.HasValue )
            {
                // nowUtc is fixed when the getter is built, not when it runs. More than 5 s
                // between the last receive and that time gives Suspended: a receive at 12:00:00
                // checked at 12:00:06 is Suspended, checked at 12:00:04 Active.
                status.ValueGetter = () => new StatusValue {
                    Level      = ( nowUtc - lastReceived.Value ) > TimeSpan.FromSeconds( 5d ) ? Stage.Suspended : Stage.Active,
                    Value      = Messages.ResourceManager.GetString( Resources2.StringTable.GetText34(), CultureSelector.CurrentCulture ) + Resources2.StringTable.GetText85() + Label() + Resources2.StringTable.GetText85() + Messages.ResourceManager.GetString( Resources2.StringTable.GetText33(), CultureSelector.CurrentCulture ) + Resources2.StringTable.GetText85() + lastReceived.Value.ToLocalTime().ToString( Resources2.StringTable.GetText86(), CultureSelector.CurrentCulture ),
                    ShortValue = lastReceived.Value.ToLocalTime().ToString( Resources2.StringTable.GetText87(), CultureSelector.CurrentCulture )
                };
            }
            else
            {
                // Until any data has been marked, the status reads as Closed.
                status.ValueGetter = () => new StatusValue { Level = Stage.Closed, Value = Messages.ResourceManager.GetString( Resources2.StringTable.GetText37(), CultureSelector.CurrentCulture ) + Resources2.StringTable.GetText85() + Label() + Resources2.StringTable.GetText85() + Messages.ResourceManager.GetString( Resources2.StringTable.GetText36(), CultureSelector.CurrentCulture ), ShortValue = Messages.ResourceManager.GetString( Resources2.StringTable.GetText35(), CultureSelector.CurrentCulture ) };
            }
        }

        protected override bool TryParseTimestamp( DateTimeOffset nowUtc, out DateTimeOffset updateCondition )
        {
            this.UpdateStatus( nowUtc );
            updateCondition = nowUtc;
            return true;
        }

        public virtual StatusParameter[] Statuses => new[] { status };

        private string StatusLabel() => Label() + Messages.ResourceManager.GetString( Resources2.StringTable.GetText38(), CultureSelector.CurrentCulture );
    }
}
