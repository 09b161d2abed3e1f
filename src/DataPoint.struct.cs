using System;

namespace PatientMonitor
{
    /// <remarks>
    /// This is a value type that stores Data and the Timestamp when it was added to the data_container
    /// </remarks>
    public struct DataPoint
    {
        #region Members
        private DateTime  dtTimestamp;      // Variable that stores the data timestamp
        /// <summary>
        /// Value type: History lists hold copies, so changing a point read from a list does not
        /// change the stored point.
        /// </summary>
        private Double dValue;              // Variable that stores the data value
        #endregion

        #region Constructors

        // Default Constructor
        public DataPoint(Double _dValue)
        {
            // EKG.Read compares this time with DateTime.Now for its 30-second no-data check, so it
            // must stay the time of arrival.
            dtTimestamp = DateTime.Now;
            dValue = _dValue;
        }

        // Additional Constructor if Timestamp
        public DataPoint(DateTime _dtTimestamp, Double _dValue)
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
        public Double Value
        {
            get { return dValue; }
            set { dValue = value; }
        }

        #endregion
    }
}
