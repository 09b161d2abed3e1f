namespace PatientMonitor
{
    // Channel indices of every input, in the order of the DataChannelNames that each input's
    // constructor sets.

    // EKG: the scaled EKG samples and the beat times of the pulse
    public enum EKGChannel
    {
        EKG = 0, Pulse = 1
    }

    // Pulseoximeter: the plethysmograph, the oxygen saturation and the beat times of the pulse
    public enum PulseoximeterChannel
    {
        Plethysmograph = 0, Saturation = 1, Pulse = 2
    }

    // Manometer: systolic and diastolic blood pressure
    public enum ManometerChannel
    {
        Systolic = 0, Diastolic = 1
    }

    // Thermometer: the body temperature
    public enum ThermometerChannel
    {
        Temperature = 0
    }
}
