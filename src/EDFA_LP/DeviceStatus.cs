/*
 * One reading of an amplifier's status, as a driver's GetDeviceStatus decodes it.
 */
namespace EDFA_LP
{
    public struct DeviceStatus
    {
        public float InputPower;
        public float OutputPower;
        public float OutputPower2;
        public float OutputPower980Preamplifier;
        public float PumpCurrent;
        public float Pump2Current;
        public float PreAmpCurrent;
        public float PumpPower;
        public float PumpTemperature;
        public float Pump2Temperature;
        public float PumpTECCurrent;
        public float CoreTemperature;
        public float PowerVoltage;
        public float GAIN;
        /// <summary>
        /// 0 means no alarm; SytemAlarmMessage then holds the device's alarm text.
        /// </summary>
        public int SytemAlarm;
        public string SytemAlarmMessage;
    }
}
