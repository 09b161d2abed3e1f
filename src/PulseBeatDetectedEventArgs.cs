/*
 * Event data that carries the moment a pulse beat was detected; the timestamp is fixed at
 * construction.
 */
using System;

namespace PatientMonitor
{
    internal class PulseBeatDetectedEventArgs : EventArgs
    {
        DateTime dtTimestamp;

        public DateTime Timestamp { get { return dtTimestamp; } }

        /// <summary>
        /// With no argument the timestamp is default(DateTime), i.e. DateTime.MinValue.
        /// </summary>
        public PulseBeatDetectedEventArgs() { dtTimestamp = new DateTime(); }
        /// <summary>
        /// Pulseoximeter passes DateTime.Now at the moment it records a beat.
        /// </summary>
        public PulseBeatDetectedEventArgs(DateTime timestamp) { dtTimestamp = timestamp; }
    }
}
