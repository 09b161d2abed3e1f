using System;

namespace PatientMonitor
{
    /// <remarks>
    /// This is a value type that stores Data and the Timestamp when it was added to the data_container
    /// </remarks>
    struct MultiDataPoint
    {
        #region Members
        private DateTime  dtTimestamp;      // Variable that stores the data timestamp
        private Double[]  dValue;           // Variable that stores the data value
        #endregion

        #region Constructors

        // Default Constructor
        public MultiDataPoint(Double[] _dValue)
        {
            // Timestamp is local time taken when the point is built, not when it is stored.
            dtTimestamp = DateTime.Now;
            // The array is stored by reference, so later changes to the caller's array show
            // through this point.
            dValue = _dValue;
        }

        // Additional Constructor if Timestamp
        public MultiDataPoint(DateTime _dtTimestamp, Double[] _dValue)
        {
            dtTimestamp = _dtTimestamp;
            dValue = _dValue;
        }

        #endregion

        #region Properties

        // Timestamp Property
        public DateTime Timestamp
        {
            get { return dtTimestamp; }
            set { dtTimestamp = value; }
        }

        // Value Property
        public Double[] Value
        {
            // Returns the same array, not a copy.
            get { return dValue; }
            set { dValue = value; }
        }

        #endregion
    }
}
