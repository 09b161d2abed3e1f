using System;
 
using System.Drawing;                  // Used to represent colors.

namespace PatientMonitor
{
    /// <summary>
    /// This struct is used to store graph settings.
    /// </summary>
    public struct GraphViewProperties
    {
        #region Members
        /// <summary>
        /// Value type: a copy held in a local variable does not update the GraphViewProperties
        /// array element it came from.
        /// </summary>
        private Double dIntervalLength;     // Variable that stores the interval length
        /// <summary>
        /// Seconds per pixel, so a larger value packs more time into each pixel.
        /// </summary>
        private Double dResolution;         // Variable that stores a value of Seconds/Pixel
        private Boolean bFillGraph;         // Variable that determines whether to fill the grap or not

        private Color cGraphColor;          // Variable that stores the graph color
        private Color cBackgroundColor;     // Variable that stores the graph background color
        private Boolean bGridlines;         // Variable that determines whether to display gridlines or not
        
        /// <summary>
        /// Minimum and Maximum are not checked against each other here.
        /// </summary>
        private Double dMinimum;            // Variable that stores the minimum variable of the Y axis
        private Double dMaximum;            // Variable that stores the maximum variable of the Y axis
        private Boolean bMinimumManual;     // Variable that determines wether minimum value was set manually
        private Boolean bMaximumManual;     // Variable that determines wether maximum value was set manually

        private Boolean bPaused;            // Variable that determines wether the graph has been paused
        /// <summary>
        /// A default instance leaves this at DateTime.MinValue, the flags false and both colors
        /// Color.Empty.
        /// </summary>
        private DateTime dtPauseTime;       // Variable that stores the time when the graph was last paused
        #endregion

        #region Properties
        // IntervalLength Property
        public Double IntervalLength
        {
            get { return dIntervalLength; }
            set { dIntervalLength = value; }
        }

        // Resolution Property
        public Double Resolution
        {
            get { return dResolution; }
            set { dResolution = value; }
        }

        // FillGraph Property
        public Boolean FillGraph
        {
            get { return bFillGraph; }
            set { bFillGraph = value; }
        }

        // GraphColor Property
        public Color GraphColor
        {
            get { return cGraphColor; }
            set { cGraphColor = value; }
        }

        // BackgroundColor Property
        public Color BackgroundColor
        {
            get { return cBackgroundColor; }
            set { cBackgroundColor = value; }
        }

        // Gridlines Property
        public Boolean Gridlines
        {
            get { return bGridlines; }
            set { bGridlines = value; }
        }

        // Minimum Property
        public Double Minimum
        {
            get { return dMinimum; }
            set { dMinimum = value; }
        }

        // Maximum Property
        public Double Maximum
        {
            get { return dMaximum; }
            set { dMaximum = value; }
        }

        // ManualMinimum Property
        public Boolean ManualMinimum
        {
            get { return bMinimumManual; }
            set { bMinimumManual = value; }
        }

        // ManualMaximum Property
        public Boolean ManualMaximum
        {
            get { return bMaximumManual; }
            set { bMaximumManual = value; }
        }

        // Paused Property
        public Boolean Paused
        {
            get { return bPaused; }
            set { bPaused = value; }
        }

        // PauseTime Property
        public DateTime PauseTime
        {
            get { return dtPauseTime; }
            set { dtPauseTime = value; }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// A struct constructor must assign every field, so any new field needs an assignment here
        /// as well.
        /// </summary>
        public GraphViewProperties(Double _IntervalLength, Double _Resolution, Boolean _FillGraph, 
                                   Color _GraphColor, Color _BackgroundColor, Boolean _Gridlines, 
                                   Double _Minimum, Double _Maximum,
                                   Boolean _MinimumManual, Boolean _MaximumManual,
                                   Boolean _Paused, DateTime _PauseTime)
        {
            dIntervalLength = _IntervalLength;
            dResolution = _Resolution;
            bFillGraph = _FillGraph;
            cGraphColor = _GraphColor;
            cBackgroundColor = _BackgroundColor;
            bGridlines = _Gridlines;
            dMinimum = _Minimum;
            dMaximum = _Maximum;
            bMinimumManual = _MinimumManual;
            bMaximumManual = _MaximumManual;
            bPaused = _Paused;
            dtPauseTime = _PauseTime;
        }
        #endregion
    }
}
