/*
 * Exchanges framed serial commands with one family of amplifiers. Every frame starts with 0x55
 * 0xAA and ends with a checksum chosen so that the bytes from index 2 on sum to zero modulo 256.
 * Connect opens the port. Each read builds a frame, sends it through SendCommand, scales the
 * returned integers and stores them in PnSnSettings or a DeviceStatus. GetDeviceSettings runs
 * every settings read in a fixed order, then fills the limit ranges for the type string given to
 * the constructor; GetDeviceStatus later uses the WorkMode saved by that pass to decide how gain
 * is shown. Writes are confirmed by comparing the checksums of the sent frame and the answer.
 */
using System;
using System.IO.Ports;
using System.Text;
using EDFA_LP;

namespace EDFA_NET6
{
    // Command list
    /*
     * Get device status command B0-B3 - GetDeviceStatus();

     * Set pump current command C0-C3 - SetACCPumpCurrent()
     * Set work mode command C8-CB - SetDeviceWorkMode();
     * Set optical power target command CC-CF - SetOutPutPowerTarget();

     * Set GAIN command D4-D7 - SetGain();
     * Set input power threshold command D8-DB - Set Input Power Los Threshold();
     * Set output power threshold command D8-DB - Set Output Power Los Threshold();
     * Set no optical power threshold command DE-E1 - Set No Optical Power Threshold();
     * Set module temperature threshold command E2-E5 - Set Module Temp Low Threshold();
     * Set module temperature threshold command E2-E5 - Set Module Temp High Threshold();
     * Set pumping temperature threshold command E6-E9 - Set Pump Temp Low Threshold();
     * Set pumping temperature threshold command E6-E9 - Set Pump Temp High Threshold();
     * Set pump current threshold command EA-ED - SetPumpCurrentThreshold();
    */

    // EDFA amplifier (A-MSA Series)
    class Amplifier_A_MSA : BaseAmplifier
    {
        // Serial port parameters
        // Good parameters for pooling mode
        private int BaudRateParam = 9600;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        /// <summary>
        /// Never assigned, so it keeps the enum default Parity.None: the port runs at 9600 baud
        /// with 8 data bits, no parity and one stop bit.
        /// </summary>
        private Parity ParutyParam;
        /// <summary>
        /// Timeouts in milliseconds for every read and write on the port that Connect creates.
        /// </summary>
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;
        /// <summary>
        /// The exact value "EYDFA-A-H" turns on the second status query, the fixed part number,
        /// unscaled pump currents and the wider limits; any other value takes the default path.
        /// </summary>
        private string EdfaType;

        // Constructor
        public Amplifier_A_MSA(string type)
        {
            EdfaType = type;
        }

        // Open serial port connection
        public override bool Connect()
        {
            // Create SerialPort parametrs for comunication with device
            if (PortNameParam != null)
            {
                // A new port is built only when a name is set; with no name, the port already held
                // in EdfaSerialPort is opened as it is.
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
            }
            try
            {
                // If Open throws because the port is busy or missing, the catch below returns the
                // port state instead of passing the exception on, so the caller only sees false.
                EdfaSerialPort.Open();
                // Reached only after Open succeeded.
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception) {
                return EdfaSerialPort.IsOpen;
            }
            
            return EdfaSerialPort.IsOpen;
        }

        // Calcutaion sum of bytes
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            // Sums cmd[begin..end-1] with byte wraparound, then returns 256 minus that sum, so the
            // summed bytes plus the checksum add to 0 mod 256. Example, serial-number frame: bytes
            // 2..7 are FF FF FF FF 0A 00. They sum to 1030, which wraps to 6, giving 250 (0xFA). A
            // sum of 0 gives 256, which the byte cast turns into 0.
            byte result = 0;
            for (int i = begin; i < end; i++)
            {
                result += cmd[i];
            }
            return (byte)(255 - result + 0x01);
        }

        public override bool LockSettings() 
        {
            // True only when the port is connected and GetSerialNumber has stored a non-empty
            // serial number.
            if (IsConnected && PnSnSettings.Sn != "")
            {
                return true;
            }
            else
                return false;
        }

        // Command B7-E7 - Get serial number
        public override bool GetSerialNumber()
        {
            // Read frames are 9 bytes. Index 6 holds the command code and index 7 the count of
            // data bytes that follow (0 here). The last byte is the checksum over bytes 2..7.
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x0A, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                // An empty answer counts as failure. A non-empty answer shorter than 24 bytes
                // reaches ReadToASCII, where GetString throws.
                if (responce.Length == 0)
                    return false;

                // The serial number is the 16 ASCII bytes starting at index 8.
                PnSnSettings.Sn = ReadToASCII(responce, 8, 16);

                // Only this type gets a fixed part number; for other types Pn keeps its previous
                // value.
                if (EdfaType == "EYDFA-A-H")
                {
                    PnSnSettings.Pn = "EYDFA-A-H-33dBm";
                }
                return true;
            }
            else
                return false;
        }

        // Command B0-B3 - Get amplifier device parameters
        public override bool GetDeviceStatus(out DeviceStatus status)
        {
            // This frame has 01 02 03 04 in bytes 2..5 instead of FF FF FF FF. Those bytes plus
            // 0x0C sum to 22, so its checksum is 234 (0xEA).
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x0C, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            status = new DeviceStatus();
            
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length < 27)
                    return false;

                // The ten values at indexes 0..9 are: pump current (0.1 mA), pump temperature (0.1
                // °C), cooling current, pump power, input power and output power (0.01 dBm), gain
                // (0.01 dB), core temperature (0.1 °C), voltage (0.01 V) and the alarm bits.
                // Example: raw output power 1750 gives 17.5 dBm. Anything below -5900 is shown as
                // 0, as is a negative cooling current. Outside AGC the gain is output minus input,
                // so 17.5 and -3.5 give 21.0. The mode tested is the WorkMode last saved by
                // GetWorkMode.
                int[] resultArray = ConvertToInt(responce, 8, 27);

                // Port 1
                /// Input power value (0.01 dBm)
                status.InputPower = resultArray[4] / 100f;
                /// Output power value (0.01 dBm)
                if (resultArray[5] < -5900) { status.OutputPower = 0; }
                else { status.OutputPower = (float)Math.Round(resultArray[5] / 100f,2); }
                
                /// Power amplifier (PA) operating current (0.1 mA)
                status.PumpCurrent = (float)Math.Round(resultArray[0] / 10f,2);

                /// Pump (PUMP LD) cooling current value (0.1 mA)
                if (resultArray[2] < 0) { status.PumpTECCurrent = 0; }
                else { status.PumpTECCurrent = resultArray[2] / 10.0f;}

                /// Pump (PUMP LD) temperature value (0.1°C)
                status.PumpTemperature = resultArray[1] / 10.0f;

                /// PA temperature (0.1°C)
                status.CoreTemperature = resultArray[7] / 10.0f;

                /// Pump (PUMP LD) output power value (0.01 dBm)
                if (resultArray[3] < -5900) { status.PumpPower = 0; }
                else { status.PumpPower = resultArray[3] / 100f; }

                // System work voltage  (0.01 V)
                status.PowerVoltage = resultArray[8] / 100f;


                // Output GAIN (0.01 dB)
                if (PnSnSettings.WorkMode == "AGC") { status.GAIN = resultArray[6] / 100f; }
                else { status.GAIN = (float)Math.Round(status.OutputPower - status.InputPower, 2); }

                /// 9 byte 00 - System alarm, arranged in order from the low bit to the high bit. 
                /// 1 indicates the occurrence of the corresponding alarm in the lower bits
                /// Bit0: Port 1 input optical power is too low
                /// Bit1: Port 1 output optical power is too low

                /// Bit2: Thermistor exceeding thresholds
                /// Bit3: Pump drive current exceeds the set threshold
                /// Bit4: Pump detection temperature exceeds set threshold
                /// Bit5: Pump refrigeration (TE) drive current exceeds the set threshold
                status.SytemAlarm = resultArray[9];
                // Example: alarm value 0x05 yields "Input Power Low" and "Module Temperature",
                // each followed by a newline.
                status.SytemAlarmMessage = CalculateAlarm(status.SytemAlarm);

                // For this type a second query overwrites most of the values just decoded. If that
                // query fails, the whole call returns false even though the first read succeeded.
                if (EdfaType == "EYDFA-A-H")
                {
                    if (GetDeviceStatusHighPowerModule(ref status)) { return true; }
                    else { return false; }
                }
                return true;
            }
            else
                return false;
        }

        bool GetDeviceStatusHighPowerModule(ref DeviceStatus status)
        {
            // Same 9-byte read frame with command code 0x0D. It is sent only from GetDeviceStatus,
            // after the main status read.
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x0D, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length < 27)
                    return false;

                // Two blocks are decoded: the pump currents with ConvertToInt4Bytes from index 8,
                // and the remaining readings with ConvertToInt from index 16.
                int[] baseArray = ConvertToInt(responce, 16, 30);
                int[] resultArray = ConvertToInt4Bytes(responce, 8, 16);

                // The second pump current is scaled by 0.1, so raw 4505 gives 450.5. The first
                // pump current is stored unscaled, the same units SetACCPumpCurrent sends for this
                // type.
                status.Pump2Current = (float)Math.Round(resultArray[0] * 0.1f, 2);
                status.PumpCurrent = resultArray[1];
                // Temperatures are in 0.1 °C (raw 253 gives 25.3), powers in 0.01 dBm and voltage
                // in 0.01 V. baseArray[2] is not used.
                status.PumpTemperature = baseArray[0] * 0.1f;
                status.Pump2Temperature = baseArray[1] * 0.1f;
                status.InputPower = baseArray[3] * 0.01f;
                status.OutputPower = (float)Math.Round(baseArray[4] * 0.01f, 2);
                status.CoreTemperature = baseArray[5] * 0.1f;
                status.PowerVoltage = baseArray[6] * 0.01f;
                return true;
            }
            return false;
        }

        // Alarm status translate from bit viev to string
        string CalculateAlarm(int alarmcode)
        {
            // Each of bits 0..5 adds one line. Higher bits are ignored, and a code of 0 returns an
            // empty string.
            string alarmMessage = "";
            // Bit0: Port 1 input optical power is too low
            if ((alarmcode & 0x01) != 0)
            {
                alarmMessage += "Input Power Low" + Environment.NewLine;
            }
            // Bit1: Port 1 output optical power is too low
            if ((alarmcode & 0x02) != 0)
            {
                alarmMessage += "Output Power Low" + Environment.NewLine;
            }
            // Bit2: Thermistor exceeding thresholds
            if ((alarmcode & 0x04) != 0)
            {
                alarmMessage += "Module Temperature" + Environment.NewLine;
            }
            // Bit3: Pump drive current exceeds the set threshold
            if ((alarmcode & 0x08) != 0)
            {
                alarmMessage += "Pump Current" + Environment.NewLine;
            }
            // Bit4: Pump detection temperature exceeds set threshold
            if ((alarmcode & 0x10) != 0)
            {
                alarmMessage += "Pump Temperature" + Environment.NewLine;
            }
            // Bit5: Pump refrigeration (TE) drive current exceeds the set threshold
            if ((alarmcode & 0x20) != 0)
            {
                alarmMessage += "Pump Cooling Current" + Environment.NewLine;
            }
            return alarmMessage;
        }

        // Command C8-CB - Set amplifier work mode
        public override bool SetDeviceWorkMode(string mode)
        {
            // The mode codes are APC 0x02, ACC 0x00 and AGC 0x03, the same mapping GetWorkMode
            // reads back. An unknown mode returns false before anything is sent.
            byte modecode = 0x02;
            switch (mode)
            {
                case "APC": { modecode = 0x02; break; }
                case "ACC": { modecode = 0x00; break; }
                case "AGC": { modecode = 0x03; break; }
                default: return false;
            }
            // Write frames are 11 bytes. Index 7 is 0x02 for the two data bytes at indexes 8 and
            // 9, and the checksum covers bytes 2..9.
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x42, 0x02, 0x00, modecode, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command CC-CF - Set output power target
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            // The target is sent in 0.01 dBm, high byte first. On little-endian Windows, GetBytes
            // puts the low byte at index 0, so sending [1] then [0] gives big-endian order.
            // Example: 17.5 gives 1750 = 0x06D6, sent as 06 D6. Bits above 16 are dropped and
            // anything finer than 0.01 is rounded.
            byte[] targetpower = BitConverter.GetBytes((UInt32)Math.Round(powervalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x45, 0x02, targetpower[1], targetpower[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command C0-C3 - Set pump current target
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            float k;
            // This type takes the current unscaled; other types take it in 0.1 mA. Example: 450.5
            // becomes 4505 (0x1199), sent as 11 99.
            if (EdfaType == "EYDFA-A-H") { k = currentvalue; }
            else { k = currentvalue * 10; }
            byte[] targetcurrent = BitConverter.GetBytes((UInt32)k);
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x79, 0x02, targetcurrent[1], targetcurrent[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command DA-DD - Select ON pump mode
        public override bool SetPumpON()
        {
            // Data byte 9 switches the pump: 0x00 turns it on here and 0x01 turns it off in
            // SetPumpOFF. GetPumpStatus reads the same byte back.
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x1A, 0x02, 0x00, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command DA-DD - Select OFF pump mode
        public override bool SetPumpOFF()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x1A, 0x02, 0x00, 0x01, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command D4-D7 - Set GAIN  current target
        public override bool SetGain(float gainvalue)
        {
            // Gain is sent in 0.01 dB; 21 gives 2100 = 0x0834, sent as 08 34.
            byte[] targetgain = BitConverter.GetBytes((UInt32)(gainvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x48, 0x02, targetgain[1], targetgain[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command D8-DB - Set input power LOS threshold 
        public override bool SetInputPowerLosThreshold(float thresholdvalue)
        {
            // The threshold is in 0.01 dBm, packed high byte first like the power target.
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue *100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x52, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command D8-DB - Set output power LOS threshold 
        public override bool SetOutputPowerLosThreshold(float thresholdvalue)
        {
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x54, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command DE-E1 - Set no optical power threshold 
        public override bool SetNoOpticalPowerThreshold(float thresholdvalue)
        {
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x56, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                // Success here needs only a non-empty answer; no checksum comparison is made.
                if (responce.Length == 0)
                    return false;
                return true;
            }
            return false;
        }

        // Commamd E2-E5
        public override bool SetModuleTempLowThreshold(float thresholdvalue)
        {
            // Temperature thresholds are sent in 0.1 °C; 65 gives 650 = 0x028A, sent as 02 8A.
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x58, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Commamd E2-E5
        public override bool SetModuleTempHighThreshold(float thresholdvalue)
        {
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5A, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command E6-E9
        public override bool SetPumpTempLowThreshold(float thresholdvalue)
        {
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5C, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command E6-E9
        public override bool SetPumpTempHighThreshold(float thresholdvalue)
        {
            byte[] targetthreshold = BitConverter.GetBytes((Int32)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5E, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command EA-ED - Set pump threshold command 
        public override bool SetPumpCurrentThreshold(float currentvalue)
        {
            float k;
            // Same scaling rule as SetACCPumpCurrent: unscaled for this type, 0.1 mA units
            // otherwise.
            if (EdfaType == "EYDFA-A-H") { k = 1; }
            else { k = 10; }
            byte[] targetcurrent = BitConverter.GetBytes((UInt32)(currentvalue * k));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x50, 0x02, targetcurrent[1], targetcurrent[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command EA-ED - Set SaturatedOpticalPower Threshold
        public bool SetSaturatedOpticalPowerThreshold(float thresholdvalue)
        {
            // Sent with command code 0xA2 in 0.01 dBm; GetSaturatedOpticalPowerThreshold reads it
            // back with code 0xA1.
            byte[] targetthreshold = BitConverter.GetBytes((UInt32)(thresholdvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0xA2, 0x02, targetthreshold[1], targetthreshold[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(cmd, responce);
            }
            return false;
        }

        // Command DA-DD - Get pump status
        public override bool GetPumpStatus()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x1B, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                // 0x00 in byte 9 means the pump is on, the value SetPumpON sends. Any other value
                // is taken as off.
                if (responce[9] == 0x00) { PnSnSettings.PumpState = true; }
                else { PnSnSettings.PumpState = false; }
                    return true;
            }
            else
                return false;
        }

        // Command D4-D7 - Get gain target
        bool GetGain()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x47, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;
                // The value from index 8 is in 0.01 dB, so raw 2100 gives 21.0.
                PnSnSettings.Gain = ConvertToInt(responce, 8, 9)[0] / 100f;
                return true;
            }
            else
                return false;
        }

        // Command 50-53 - Get pump current threshold
        bool GetPumpCurrentThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5F, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            float k;

            // The divisor mirrors the multiplier in SetPumpCurrentThreshold. On types other than
            // "EYDFA-A-H", raw 4500 reads back as 450.0.
            if (EdfaType == "EYDFA-A-H") { k = 1; }
            else { k = 10; }

            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;
                PnSnSettings.CurrentThreshold = ConvertToInt(responce, 8, 9)[0] / k;
                return true;
            }
            else
                return false;
        }

        // Command DB-DD - Get input power lost threshold
        bool GetInputPowerLosThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x51, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.InputPowerLOSThreshold = ConvertToInt(responce, 8, 9)[0] / 100f;
                return true;
            }
            else
                return false;
        }

        // Command DB-DD - Get output power lost threshold
        bool GetOutputPowerLosThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x53, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.OutputPowerLOSThreshold = ConvertToInt(responce, 8, 9)[0] / 100f;

                return true;
            }
            else
                return false;
        }

        // Command DE-E1 - Get no input power threshold
        bool GetNoOpticalPowerThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x55, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.NoOpticalPowerThreshold = ConvertToInt(responce, 8, 9)[0] / 100f;

                return true;
            }
            else
                return false;
        }

        // Command E2-E5
        bool GetModuleTempLowThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x57, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                // Temperature thresholds come back in 0.1 °C, so raw 650 is 65.0.
                PnSnSettings.ModuleTempLowThreshold = ConvertToInt(responce, 8, 9)[0] / 10f;


                return true;
            }
            else
                return false;
        }

        // Command E2-E5
        bool GetModuleTempHighThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x59, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.ModuleTempHighThreshold = ConvertToInt(responce, 8, 9)[0] / 10f;

                return true;
            }
            else
                return false;
        }

        // 5B-5D
        bool GetPumpTempLowThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5B, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.PumpTempLowThreshold = ConvertToInt(responce, 8, 9)[0] / 10f;
                return true;
            }
            else
                return false;
        }

        // 5B-5D
        bool GetPumpTempHighThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x5D, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.PumpTempHighThreshold = ConvertToInt(responce, 8, 9)[0] / 10f;
                return true;
            }
            else
                return false;
        }

        // Command AA-AD - Get saturated optical power threshold
        bool GetSaturatedOpticalPowerThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0xA1, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.SaturatedOpticalPowerThreshold = ConvertToInt(responce, 8, 9)[0] / 100f;
                return true;
            }
            else
                return false;
        }

        // Command C8-CB - Get Work mode
        bool GetWorkMode()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x41, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                // Byte 9 holds the mode code. An unknown code leaves WorkMode unchanged but the
                // method still returns true.
                switch (responce[9])
                {
                    case 0x02: { PnSnSettings.WorkMode = "APC"; break; }
                    case 0x00: { PnSnSettings.WorkMode = "ACC"; break; }
                    case 0x03: { PnSnSettings.WorkMode = "AGC"; break; }
                    default: { break; }
                }
                return true;
            }
            else
                return false;
        }

        // Command CC-CF - Get output power target
        bool GetOutPutPowerTarget()
        {
            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x44, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length == 0)
                    return false;

                PnSnSettings.OutPutPowerTarget = ConvertToInt(responce, 8, 9)[0] / 100f;
                return true;
            }
            else
                return false;
        }

        // Command DA-DD - Get ACC pump current target
        bool GetACCPumpCurrent()
        {
            float k;
            if (EdfaType == "EYDFA-A-H") { k = 1; }
            else { k = 10; }

            byte[] cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0xA7, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] responce = null;
            if (SendCommand(cmd, ref responce))
            {
                if (responce.Length < 10)
                    return false;
                // Divides by the same factor SetACCPumpCurrent multiplies by, so a value sent and
                // read back comes out equal, apart from truncation.
                PnSnSettings.OutPutPumpCurrentACC = ConvertToUint(responce, 8, 9)[0] / k;
                return true;
            }
            else
                return false;
        }

        // Get all Amplifier current settings
        public override bool GetDeviceSettings()
        {
            // Each read stores into PnSnSettings as it goes. A failure stops the chain with
            // earlier values already updated, while later ones, including the limits below, keep
            // their old values. GetWorkMode must succeed here before GetDeviceStatus can pick the
            // right gain source.
            if (!GetPumpStatus()) { return false; } // da/dd
            if (!GetWorkMode()) { return false; } // c8 / cb
            if (!GetOutPutPowerTarget()) { return false; } // cc/cf
            if (!GetGain()) { return false; } // d4 / d7

            if (!GetPumpCurrentThreshold()) { return false; } // 50 / 53
            if (!GetInputPowerLosThreshold()) { return false; } // d8 / db
            if (!GetOutputPowerLosThreshold()) { return false; } // d8 / db
            if (!GetNoOpticalPowerThreshold()) { return false; } // de / e1
            if (!GetModuleTempLowThreshold()) { return false; } // e2 / e5
            if (!GetModuleTempHighThreshold()) { return false; } // e2 / e5
            if (!GetPumpTempLowThreshold()) { return false; } // 5b / 5d
            if (!GetPumpTempHighThreshold()) { return false; } // 5b / 5d
            if (!GetACCPumpCurrent()) { return false; } // dc / df
            if (!GetSaturatedOpticalPowerThreshold()) { return false; } // aa / ad

            // Read config limits from amplifier type
            if (EdfaType == "EYDFA-A-H")
            {
                // These limits are in the units the setters take. Currents reach 10000 because
                // this type sends them unscaled.
                PnSnSettings.MinCurrentLimit = 1000.0f;
                PnSnSettings.MaxCurrentLimit = 10000.0f;
                PnSnSettings.MinPowerLimit = 20.0f;
                PnSnSettings.MaxPowerLimit = 33.5f;
                PnSnSettings.MinGain = 0f;
                PnSnSettings.MaxGain = 99f;
                PnSnSettings.InputPowerLOSThresholdMin = -10f;
                PnSnSettings.InputPowerLOSThresholdMax = 7;
                PnSnSettings.OutputPowerLOSThresholdMin = 13f;
                PnSnSettings.OutputPowerLOSThresholdMax = 33.5f;
                PnSnSettings.NoOpticPwrLOSThreshMin = -33f;
                PnSnSettings.NoOpticPwrLOSThreshMax = -5f;
                PnSnSettings.MinTemp = -30f;
                PnSnSettings.MaxTemp = 80f;
                PnSnSettings.PumpCurrentThershMin = 900.0f;
                PnSnSettings.PumpCurrentThershMax = 10500.0f;
            }
            else
            {
                // Other types set only the current, power and gain ranges; the threshold ranges
                // keep whatever PnSnSettings already held.
                PnSnSettings.MinCurrentLimit = 100.0f;
                PnSnSettings.MaxCurrentLimit = 850.0f;
                PnSnSettings.MinPowerLimit = 3.0f;
                PnSnSettings.MaxPowerLimit = 20.0f;
                PnSnSettings.MinGain = 0f;
                PnSnSettings.MaxGain = 33f;
            }
            return true;
        }

        // Check Amplifier answer
        bool IsCorrectAnswer(byte[] _cmd, byte[] _answer)
        {
            // Both checksums cover the bytes from index 2 up to, but not including, the last byte.
            // The answer passes when those bytes sum to the same value mod 256 as the command's,
            // whatever its length.
            byte chksumCMD = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);
            byte chksumAnswer = CalculateCheckSum(_answer, 2, _answer.Length - 1);
            return chksumCMD == chksumAnswer;
        }

        // Convert hex to ascii, 8,16 - 5A 47 52 36 30 30 30 30 30 52 30 32 30 32 30 36,return ZGR60000R02026
        public string ReadToASCII(byte[] ans, int startByte, int byteCount)
        {
            // A null answer gives "Error". Otherwise byteCount bytes from startByte are read as
            // ASCII, and GetString throws if the array is shorter than startByte + byteCount.
            ASCIIEncoding encoding = new ASCIIEncoding();
            if (ans != null)
            {
                return encoding.GetString(ans, startByte, byteCount);
            }
            return "Error";
        }
    }
}
