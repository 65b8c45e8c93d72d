/*
 * Drives a second amplifier model over a 9600-baud serial link. Its frames start with 0x55 0xAA,
 * six 0xFF bytes and a command byte at index 8, and end in two checksum bytes filled by
 * CalculateCheckSum. The status reply is decoded by the overridden ConvertToInt into alternating
 * value and alarm-level entries. GetDeviceStatus picks the pump entries using an offset taken from
 * reply byte 93 and builds an alarm message from the non-zero levels. Work mode and ACC current
 * cannot be set: those methods return false without sending.
 */
using System;
using System.IO.Ports;

namespace EDFA_NET6 { 
	class Amplifier_SP : EDFA_LP.BaseAmplifier
	{
        /// <summary>
        /// 8 data bits and one stop bit; ParutyParam is never assigned, so it stays Parity.None.
        /// </summary>
        private int BaudRateParam = 9600;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        private Parity ParutyParam;

        public Amplifier_SP() : base()
        {
        }

        public override bool Connect()
        {
            // Builds a port only when PortNameParam is set, and sets no read or write timeouts,
            // unlike Amplifier_M. An Open failure is swallowed, and only IsOpen is returned.
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            }

            try
            {
                EdfaSerialPort.Open();
                PnSnSettings.TempCurrent = 0;

            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }

            return EdfaSerialPort.IsOpen;
        }

        /// <summary>
        /// Sums bytes begin..end inclusive with byte wrap-around, then writes the sum to end+1 and
        /// 256 minus the sum to end+2. Callers therefore pass cmd.Length-3 so both values land in
        /// the last two slots. For SetPumpON's frame, bytes 2..10 total 1550, which wraps to 14,
        /// giving trailing bytes 14 and 242. A wrapped sum of 0 gives 0 and 0.
        /// </summary>
        public override void CalculateCheckSum(ref Byte[] cmd, int begin, int end)
        {
            byte sum = 0x00;

            for (int i = begin; i <= end; i++)
            {
                sum += cmd[i];
            }
            cmd[end + 1] = (byte)(sum % 256);
            cmd[end + 2] = (byte)(256 - (sum % 256));
        }

        public override bool SetPumpON()
        {
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 17, 3, 0, 0, 0 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                return IsCorrectAnswer(cmd, response);
            }
            return false;
        }

        public override bool SetPumpOFF()
        {
            // Data byte 1 instead of 0 selects pump off.
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 17, 3, 0x1, 0, 0 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                return IsCorrectAnswer(cmd, response);
            }
            return false;
        }

        public override bool SetOutPutPowerTarget(float powervalue)
        {
            //Mult by 10 to get one extra digit after comma like 10.x dBm
            //Calculateing first and second bytes of value converted to hex as bytes

            byte[] value = BitConverter.GetBytes((uint)(powervalue*10));
            
            // No calibration is applied, unlike Amplifier_M. For example, 35.5 becomes 355 =
            // 0x0163 and is sent as 0x01, 0x63 on a little-endian machine, inside the checksummed
            // range.
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 46, 4, value[1], value[0], 0x00 , 0x00 };

            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);


            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                return IsCorrectAnswer(cmd, response);
            }

            return false;
        }

        public override bool SetACCPumpCurrent(float currentvalue)
        {
            return false;
        }

        private bool GetSettings()
        {
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 136, 2, 0, 0 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                // Bytes 89, 90 and 93 are read, so a reply must hold at least 94 bytes.
                if (response.Length < 94) { return false; }

                int[] StatusParams = ConvertToInt(response, 10, 79);
                int resp = Convert.ToInt32(response[93]);

                // A zero in reply byte 89 means the pump is on.
                if (response[89] == 0x00) { PnSnSettings.PumpState = true; }
                else { PnSnSettings.PumpState = false; }

                // Only a zero changes WorkMode, setting it to APC; any other value leaves the
                // cached mode as it was.
                if (response[90] == 0x00) { PnSnSettings.WorkMode = "APC"; }
                // The power limits are fixed at 27 and 37 for this model on every successful read.
                PnSnSettings.MinPowerLimit = 27;
                PnSnSettings.MaxPowerLimit = 37;
                PnSnSettings.UseMwPowerUnits = false;



                return true;
            }

            return false;
        }

        public override bool GetPumpStatus()
        {
            return GetSettings();
        }

        public override bool GetSerialNumber()
        {
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 158, 2, 0x9A, 102 };
            byte[] response = null;
            // The two trailing literals are overwritten by the computed checksum.
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);

            if (SendCommand(cmd, ref response))
            {
                if (response.Length < 12) { return false; }
                byte[] helpsn = new byte[5];
                // Five reply bytes from index 3 form a big-endian number printed in decimal; for
                // example, 00 00 01 E2 40 gives "123456".
                Array.Copy(response, 3, helpsn, 0, 5);
                string serial = BitConverter.ToString(helpsn).Replace("-", "");
                Int64 SerialInt64 = Convert.ToInt64(serial, 16);

                PnSnSettings.Sn = Convert.ToUInt64(serial, 16).ToString();
                // The part number is fixed here, not read from the device.
                PnSnSettings.Pn = "EDFA - PM 37dBm";
                // Reply bytes 10 and 11 hold a signed big-endian target in tenths; for example,
                // 0x01 0x5E gives 35.0.
                byte[] helppwr = new byte[] { response[11], response[10] };
                PnSnSettings.OutPutPowerTarget = (float)(BitConverter.ToInt16(helppwr, 0) / 10d);

                return true;
            }

            return false;
        }

        public override bool GetDeviceSettings()
        {
            // Settings are read first, then the serial number, which also overwrites
            // OutPutPowerTarget from its own reply.
            if (!GetSettings()) {
                return false;
            }
            if (!GetSerialNumber()) {
                return false;
            }

            return true;
        }

        public override Boolean GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {
            byte[] cmd = { 0x55, 0xAA, 255, 255, 255, 255, 255, 255, 136, 2, 0, 0 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] response = null;
            status = new EDFA_LP.DeviceStatus();

            if (SendCommand(cmd, ref response))
            {
                if (response.Length < 94) { return false; }

                int[] StatusParams = ConvertToInt(response, 10, 79);
                int resp = Convert.ToInt32(response[93]);

                // Even entries are values in tenths, except the pump current, which is used as
                // received. Each following odd entry is that value's alarm level.
                status.CoreTemperature = StatusParams[0]/10f;
                status.InputPower = StatusParams[2] / 10f;
                status.OutputPower = StatusParams[4] / 10f;
                // Reply byte 93 selects an eight-entry pump block. A value of 1 gives shift 0, so
                // current, temperature and power come from entries 6, 8 and 12. A value of 2 gives
                // shift 8 and entries 14, 16 and 20.
                int shift = 8 * (resp - 1);
                status.PumpCurrent = StatusParams[6+shift];
                status.PumpTemperature = StatusParams[8 + shift] / 10f;
                status.PumpPower = StatusParams[12+ shift] / 10f;
                status.SytemAlarm = (byte)StatusParams[10];
                status.SytemAlarmMessage = CaluclateAlarm(StatusParams, shift);
                // The flag ends up 1 exactly when CaluclateAlarm produced any text, replacing the
                // value taken from entry 10.
                if(status.SytemAlarmMessage != "")
                {
                    status.SytemAlarm = 1;
                }
                else
                {
                    status.SytemAlarm = 0;
                }
                

                return true;
            }

            return false;
        }

        private string CaluclateAlarm(int[] values, int pumpindexshift)
        {
            // Appends the level, then the field name and two spaces, for each non-zero level.
            // Entry 10 adds a bare "Module" and is not shifted. For example, level 4 at entry 3
            // alone gives "Low Input  ".
            string msg = "";
            if (values[10] > 0) { msg += "Module"; }
            if (values[1] > 0) { msg += GetAlarmLevel(values[1]) + " Temperature" + "  "; }
            if (values[3] > 0) { msg += GetAlarmLevel(values[3]) + " Input" + "  "; }
            if (values[5] > 0) { msg += GetAlarmLevel(values[5]) + " Output" + "  "; }
            if (values[7 + pumpindexshift] > 0) { msg += GetAlarmLevel(values[7 + pumpindexshift]) + " Pump Current" + "  "; }
            if (values[9 + pumpindexshift] > 0) { msg += GetAlarmLevel(values[9 + pumpindexshift]) + " Pump Temperature" + "  "; }
            if (values[13 + pumpindexshift] > 0) { msg += GetAlarmLevel(values[13 + pumpindexshift]) + " Pump Output" + "  "; }
            return msg;
        }
        private string GetAlarmLevel(int value)
        {
            // Levels 2 to 5 map to Very High, High, Low and Very Low; any other value gives
            // "Error".
            if (value == 2) { return "Very High"; }
            if (value == 3) { return "High"; }
            if (value == 4) { return "Low"; }
            if (value == 5) { return "Very Low"; }
            return "Error";
        }

        protected override int[] ConvertToInt(Byte[] resp, int startbyte, int lastbyte)
        {
            int[] vals = new int[100];
            int counter = 0;

            // Reads three-byte groups: the first two bytes are a big-endian signed 16-bit value,
            // and the third is the level. From 10 up to 79 that makes 23 groups (i = 10..76),
            // filling entries 0 to 45 and leaving the rest of the 100 at zero. For example, 01 2C
            // 00 gives 300 and 0.
            for (int i = startbyte; i < lastbyte; i += 3)
            {
                byte[] range = { resp[i + 1], resp[i] };
                vals[counter] = BitConverter.ToInt16(range);
                counter += 1;
                byte[] range2 = { resp[i + 2], 0x00 };
                vals[counter] = BitConverter.ToInt16(range2);
                counter += 1;
            }

            return vals;
        }

        private Boolean IsCorrectAnswer(byte[] cmd, byte[] response)
        {
            try
            {
                // Success is a zero at reply byte 10. A null or too-short reply lands in the catch
                // and counts as failure.
                if (response[10] == 00) { return true; }
                else { return false; }
            }
            catch
            {
                return false;
            }


        }

        public override bool SetDeviceWorkMode(string mode)
        {
            return false;
        }
    }
}
