/*
 * Drives a second amplifier family over a serial link. Its frames start 0x55 0xaa and six 0xff
 * bytes, followed by a request byte, a byte counting the bytes after it, data, and two checksum
 * bytes. Connect opens the port, and GetDeviceSettings reads the state block and then the serial
 * number into the shared PnSnSettings. GetDeviceStatus decodes the same state block into readings
 * and an alarm text. The block packs each reading as two big-endian bytes followed by one
 * alarm-level byte, and each pump's readings sit eight values apart. Setting the pump current or
 * the work mode always returns false.
 */
using System;
using System.Text;
using System.IO.Ports;

namespace EDFA_NET6
{
    /// <summary>
    /// The class is responsible for establishing communication with the controller of the optical amplifier EDFA SP SERIES.
    /// </summary>
    class Amplifier_SP : EDFA_LP.BaseAmplifier
    {
        //For EDFA SP-23dBm
        private int BaudRateParam = 9600;
        /// <summary>
        /// Link settings are 9600 baud, 8 data bits, no parity and one stop bit. No read or write
        /// timeout is set here.
        /// </summary>
        private int DataBitsParam = 8;
        private Parity ParutyParam = Parity.None;
        private StopBits StopBitsParam = StopBits.One;

        /// <summary>
        /// The method establishes communication with the optical amplifier EDFA-SP.
        /// When communication with the EDFA is initialized, the vast majority of methods of the EDFA class are available.
        /// </summary>
        public override bool Connect()
        {
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            }

            // SerialPort.Open throws when the port is missing, busy or already open, and the catch
            // returns IsOpen, so an already open port still reports true.
            try
            {
                EdfaSerialPort.Open();
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception) { return EdfaSerialPort.IsOpen; }


            return EdfaSerialPort.IsOpen;
        }

        /// <summary>
        /// Adds the bytes from begin to end inclusive, wrapping in a byte, then stores the sum at
        /// end + 1 and its complement at end + 2, so the array needs two free slots after end. For
        /// the pump-on frame, six 0xff bytes plus 0x11 and 0x03 give 0x0E and 0xF2. A sum of 0
        /// gives 0 in both slots, because 256 wraps in the cast.
        /// </summary>
        public override void CalculateCheckSum(ref byte[] cmd, int begin, int end)
        {
            byte val = 0;
            for (int i = begin; i <= end; i++)
                val += cmd[i];
            cmd[end + 1] = (byte)(val % 256);
            cmd[end + 2] = (byte)(256 - (val % 256));
        }

        /// <summary>
        /// The method turns on the optical pump laser EDFA-SP
        /// </summary>
        public override bool SetPumpON()
        {
            // Data byte 0 switches the pump on. The two trailing zeros are filled by
            // CalculateCheckSum, called with end at length - 3.
            byte[] cmd = { 0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x11, 0x03, 0x00, 0x00, 0x00 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (IsCorrectAnswer(cmd, rByte)) return true;
                else return false;
            }
            return false;
        }

        /// <summary>
        /// The method turns off the optical pump laser EDFA-SP
        /// </summary>
        public override bool SetPumpOFF()
        {
            // Data byte 1 switches the pump off.
            byte[] cmd = { 0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x11, 0x03, 0x01, 0x00, 0x00 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (IsCorrectAnswer(cmd, rByte)) return true;
                else return false;
            }
            return false;
        }


        /// <summary>
        /// The method sets the output power target
        /// </summary>
        /// <param name="powervalue"> Power value</param>
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            // The target is scaled to tenths without calibration, and its low 16 bits go high byte
            // first: 23.0 becomes 230, sent as 0x00 and 0xE6.
            byte[] value = BitConverter.GetBytes((uint)(powervalue*10));
            byte[] cmd = {0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x2e, 0x04, value[1], value[0], 0x00, 0x00 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (IsCorrectAnswer(cmd, rByte)) return true;
                else return false;
            }

            return false;
        }

        /// <summary>
        /// Setting the pump current is not supported by this amplifier.
        /// </summary>
        /// <param name="currentvalue"> Current value</param>
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            return false;
        }
        /// <summary>
        /// The method updates the status of optical pumping laser parameters
        /// </summary>
        private bool GetSettings()
        {
            byte[] cmd = { 0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x88, 0x02, 0x00, 0x00 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] rByte = null;
            
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length < 94) return false;

                // Index 89 gives the pump state, with 0 meaning on. Only a 0 at index 90 writes
                // APC; any other value leaves WorkMode as it was.
                if (rByte[89] == 0) PnSnSettings.PumpState = true;
                else PnSnSettings.PumpState = false;

                if (rByte[90] == 0) PnSnSettings.WorkMode = "APC";
                // Power limits for this family are fixed at 27 to 37 with mW units off, not
                // derived from a part number.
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
            // The preset 0x9a 0x66 equal what CalculateCheckSum computes, and the call rewrites
            // them with the same values.
            byte[] cmd = { 0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x9e, 0x02, 0x9a, 0x66 };
            byte[] rByte = null;
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length < 12) return false;
                byte[] snArray = new byte[5];
                // Five bytes from index 3 form the serial number, read as one big-endian unsigned
                // number and stored in decimal. For example, bytes 00 00 01 02 03 give hex
                // "0000010203", so Sn is "66051".
                Array.Copy(rByte, 3, snArray, 0, 5);
                string hex = BitConverter.ToString(snArray).Replace("-", "");
                PnSnSettings.Sn = Convert.ToUInt64(hex, 16).ToString();
                PnSnSettings.Pn = "EDFA - PM 37dBm";
                // Bytes 10 and 11 hold the output target as a big-endian signed 16-bit value in
                // tenths: 0x01 0x2C gives 300, stored as 30.0.
                byte[] power = new byte[2];
                power[0] = rByte[11];
                power[1] = rByte[10];
                PnSnSettings.OutPutPowerTarget = (float)(BitConverter.ToInt16(power, 0)/10.0);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The state block is read before the serial number, and any failure stops the sequence and
        /// returns false.
        /// </summary>
        public override bool GetDeviceSettings()
        {
            if (!GetSettings()) return false;
            if (!GetSerialNumber()) return false;            
            
            return true;

        }

        public override bool GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {
            byte[] cmd = { 0x55, 0xaa, 0xff, 0xff, 0xff, 0xff, 0xff, 0xff, 0x88, 0x02, 0x00, 0x00 };
            CalculateCheckSum(ref cmd, 2, cmd.Length - 3);
            byte[] rByte = null;
            status = new EDFA_LP.DeviceStatus();
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length < 94) return false;
                int[] values = this.ConvertToInt(rByte, 10, 79);

                int pumpIndex = Convert.ToInt32(rByte[93]);
                
                status.CoreTemperature = (float)(values[0] / 10.0);
                status.InputPower = (float)(values[2] / 10.0);
                status.OutputPower = (float)(values[4] / 10.0);
                // Pump 1 uses offset 0 and pump 2 offset 8, so pump 2 reads its current from
                // values[14], its temperature from values[16] and its power from values[20].
                int pointToShift = 8 * (pumpIndex - 1);
                status.PumpCurrent = values[6 + pointToShift];
                status.PumpTemperature = (float)(values[8 + pointToShift] / 10.0);
                status.PumpPower = (float)(values[12 + pointToShift] / 10.0);
                status.SytemAlarm = (byte)values[10];

                status.SytemAlarmMessage = CaluclateAlarm(values, pointToShift);

                // The raw alarm value set above is replaced: SytemAlarm becomes 1 when any alarm
                // text was built and 0 otherwise.
                if (status.SytemAlarmMessage != "")
                    status.SytemAlarm = 1;
                else
                    status.SytemAlarm = 0;

                return true;
            }
            return false;

        }

        /// <summary>
        /// Each odd index holds the level byte that follows the reading before it, and every
        /// positive level appends its name and a label. values[10] adds only "Module". Example:
        /// level 3 at values[1] and level 4 at values[5] give "High Temperature  Low Output  ", and
        /// no alarms give an empty string.
        /// </summary>
        private string CaluclateAlarm(int[] values, int pumpindexshift)
        {
            string value = "";
            if (values[10] > 0)
                value = value + "Module";
            if (values[1] > 0)
                value = value + GetAlarmLevel(values[1]) + " Temperature  ";
            if (values[3] > 0)
                value = value + GetAlarmLevel(values[3]) + " Input  ";
            if (values[5] > 0)
                value = value + GetAlarmLevel(values[5]) + " Output  ";
            if (values[7 + pumpindexshift] > 0)
                value = value + GetAlarmLevel(values[7 + pumpindexshift]) + " Pump Current  ";
            if (values[9 + pumpindexshift] > 0)
                value = value + GetAlarmLevel(values[9 + pumpindexshift]) + " Pump Temperature  ";
            if (values[13 + pumpindexshift] > 0)
                value = value + GetAlarmLevel(values[13 + pumpindexshift]) + " Pump Output  ";
            
            return value;
        }

        /// <summary>
        /// Levels 2 to 5 map to names; any other value, such as 1 or 6, reads "Error".
        /// </summary>
        private string GetAlarmLevel(int value)
        {
            if (value == 2)
                return "Very High";
            if (value == 3)
                return "High";
            if (value == 4)
                return "Low";
            if (value == 5)
                return "Very Low";
            else
                return "Error";
        }

        /// <summary>
        /// Each three-byte group becomes two entries: a signed 16-bit reading from the first two
        /// bytes, high byte first, then the third byte alone. For example, bytes 0x01 0x2C 0x03
        /// give 300 and 3. From 10 to 79 that makes 23 groups and 46 entries, and the rest of the
        /// 100-entry array stays 0.
        /// </summary>
        protected override int[] ConvertToInt(byte[] resp, int startbyte, int lastbyte)
        {
            int[] convertedIntArray = new int[100];
            int index = 0;
            for (int i = startbyte; i < lastbyte; i += 3)
            {
                byte[] bite = { resp[i + 1], resp[i] };
                convertedIntArray[index] = BitConverter.ToInt16(bite, 0);
                index++;
                byte[] bite2 = { resp[i + 2], 0x00 };
                convertedIntArray[index] = BitConverter.ToInt16(bite2, 0);
                index++;
            }
            return convertedIntArray;
        }

        /// <summary>
        /// Success means the byte at index 10 of the reply is 0. A null reply, or one too short to
        /// have that byte, lands in the catch and gives false.
        /// </summary>
        private bool IsCorrectAnswer(byte[] cmd, byte[] response)
        {
            //check recieved answer
            try
            {
                if (response[10] == 0x00)
                    return true;
            }
            catch
            {
                return false;
            }
            return false;
        }

        /// <summary>
        /// No frame is sent and the result is always false.
        /// </summary>
        public override bool SetDeviceWorkMode(string mode)
        {
            return false;
        }
    }
}
