/*
 * Event data with two public fields, a sampling rate and a span of time without data, both set by
 * the constructor.
 */
using System;

namespace PatientMonitor
{
    public class NoDataEventArgs : EventArgs
    {
        public Int32 SamplingRate;
        public TimeSpan TimeWithoutData;

        public NoDataEventArgs(Int32 _SamplingRate, TimeSpan _TimeWithoutData)
        {
            SamplingRate = _SamplingRate;
            TimeWithoutData = _TimeWithoutData;
        }

    }
}
