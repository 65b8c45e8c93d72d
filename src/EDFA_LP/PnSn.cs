/*
 * Identity, settings and limits of one amplifier. Drivers fill it from the device and the
 * calibration file; Form1 reads it to fill its boxes and to clamp what the user enters.
 */
namespace EDFA_LP
{
    public struct PnSn
    {
        public string Sn;
        public string Pn;
        public string DevicePn;
        public string WorkMode;
        public string WorkMode2;
        public bool PumpState;
        public bool UseMwPowerUnits;
        /// <summary>
        /// Set when the calibration file gave the limits, so the driver keeps them.
        /// </summary>
        public bool XmlLimitsFlag;
        public int ModelPower;

        public float MinPowerLimit;
        public float MaxPowerLimit;
        public float MinCurrentLimit;
        public float MaxCurrentLimit;
        public float MinGain;
        public float MaxGain;
        public float MinTemp;
        public float MaxTemp;

        public float OutPutPowerTarget;
        public float OutPutPowerTarget2;
        public float OutPutPumpCurrentACC;
        public float OutPutPumpCurrentACC2;
        public float Gain;
        public float TempCurrent;
        public float SubDmb;
        public float PowerThresholPumpModeSetting;

        public float InputPowerLOSThreshold;
        public float InputPowerLOSThresholdMin;
        public float InputPowerLOSThresholdMax;
        public float OutputPowerLOSThreshold;
        public float OutputPowerLOSThresholdMin;
        public float OutputPowerLOSThresholdMax;
        public float NoOpticalPowerThreshold;
        public float NoOpticPwrLOSThreshMin;
        public float NoOpticPwrLOSThreshMax;
        public float SaturatedOpticalPowerThreshold;
        public float ModuleTempLowThreshold;
        public float ModuleTempHighThreshold;
        public float PumpTempLowThreshold;
        public float PumpTempHighThreshold;
        public float CurrentThreshold;
        public float CurrentThreshold2;
        public float PumpCurrentThershMin;
        public float PumpCurrentThershMax;

        public float MaxPrePumpCurrent;
        public float MaxPrePumpDAC;
        public float MaxPrePumpTECCurrent;
        public float MaxPrePumpTECDAC;
        public float MaxDAC;
        public float MaxDAC2;
    }
}
