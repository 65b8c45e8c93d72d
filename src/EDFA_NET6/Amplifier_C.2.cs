/*
 * Drives one amplifier family over a 9600-baud serial link using frames that begin AA 55, then a
 * command code and a payload length. Reads send zero-length frames, and most writes append a
 * two-byte sum of the payload. Every exchange goes through the inherited SendCommand, and a write
 * counts as accepted when reply bytes 4 to 6 are all zero. GetDeviceSettings reads the serial
 * number (which also infers the part number), the work mode and the current target, then sets
 * power limits. Later status reads and target writes branch on the part number and work mode
 * stored in PnSnSettings.
 */
using System;
using System.IO.Ports;
using System.Linq;
using System.Threading;

namespace EDFA_NET6
{
    internal class Amplifier_C : EDFA_LP.BaseAmplifier
    {
        private int BaudRateParam = 9600;
        private int DataBitsParam = 8;
        /// <summary>
        /// Left at its default value, Parity.None.
        /// </summary>
        private Parity ParutyParam;
        private StopBits StopBitsParam = StopBits.One;
        /// <summary>
        /// Milliseconds before a blocked read or write on the port throws, which the base methods
        /// turn into false.
        /// </summary>
        private int ReadTimeoutParam = 200;
        private int WriteTimeoutParam = 200;

        #region INITIALIZING AND CONNECTING

        /// <summary>
        /// Builds a new port from the stored parameters on each call, so SetPortName must come
        /// first. Errors while opening are swallowed and reported through IsOpen. Sets sleeptime to
        /// 200, the value RestoreFactorySettings and LockSettings restore.
        /// </summary>
        public override bool Connect()
        {
            EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
            EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
            sleeptime = 200;
            try
            {
                EdfaSerialPort.Open();
            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }
            // Drops anything the device sent before the port was opened.
            EdfaSerialPort.DiscardInBuffer();
            EdfaSerialPort.DiscardOutBuffer();

            return EdfaSerialPort.IsOpen;

        }
        #endregion
        /// <summary>
        /// Reads the target with code C3. For EYDFA-20dBm the first payload word, low byte first,
        /// is divided by 100, so 0xE8 0x03 gives 10.00. Other models store the raw word.
        /// </summary>
        bool GetOutPutPowerTarget()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC3, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;
                if (PnSnSettings.Pn == "EYDFA-20dBm")
                {
                    // A range of 4..5 decodes exactly one word, from bytes 4 and 5.
                    PnSnSettings.OutPutPowerTarget = ConvertToInt(response, 4, 5)[0] / 100.0f;
                    return true;
                }
                else
                {
                    byte[] tmp = new byte[2] { response[4], response[5] };
                    PnSnSettings.OutPutPowerTarget = BitConverter.ToUInt16(tmp);
                    return true;
                }

            }

            return false;
        }

        /// <summary>
        /// Only confirms that a non-empty reply arrived; the reply is not decoded.
        /// </summary>
        public override bool GetTemperatureSeedLaser()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC7, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only confirms that a non-empty reply arrived; the reply is not decoded.
        /// </summary>
        public override bool GetAPCUsingCommand()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC5, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Succeeds only on a reply whose bytes 4 to 6 are zero; no channel data is stored.
        /// </summary>
        public override bool GetOutPutPowerTarget_MultyChanelMode()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC4, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) && this.IsCorrectAnswer(ref command, ref response))
                return true;
            return false;
        }

        /// <summary>
        /// Sends a one-byte payload, 1 or 0, so the checksum is that byte itself: true gives AA 55
        /// C5 01 01 01 00.
        /// </summary>
        bool APCUsingCommand(bool useapc = false)
        {
            byte useapcbyte;
            if (useapc)
                useapcbyte = 1;
            else
                useapcbyte = 0;
            byte[] response = null;
            byte[] command1 = new byte[] { 0xAA, 0x55, 0xC5, 0x01, useapcbyte };
            byte[] command2 = command1.Concat(CalculateCheckSum(command1, 4, command1.Length)).ToArray();
            if (SendCommand(command2, ref response) == true && this.IsCorrectAnswer(ref command2, ref response) == true)
                return true;
            return false;
        }


        /// <summary>
        /// Sends code D2 but returns false even when a reply arrives; GetDeviceSettings ignores its
        /// result.
        /// </summary>
        bool GetDefinitionWorkingStatus()
        {
            //AA 55 D2 00 00 00
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xD2, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;
                string s = BitConverter.ToString(response);
                return false;
            }
            return false;
        }
        /// <summary>
        /// Order matters: GetSerialNumber sets Pn, GetWorkMode sets WorkMode, and GetCurrentTarget
        /// needs both to decode the target. If any of the first three fails, the method returns
        /// false and the later fields keep their old values. An unrecognised Pn leaves
        /// MaxPowerLimit unchanged, and calculateCalubrationX uses that as its upper bound.
        /// </summary>
        public override bool GetDeviceSettings()
        {

            if (GetSerialNumber() == false) return false;
            if (GetWorkMode() == false) return false;
            if (GetCurrentTarget() == false) return false;
            GetDefinitionWorkingStatus();
            PnSnSettings.MinPowerLimit = 0;
            PnSnSettings.MinCurrentLimit = 0;
            if (PnSnSettings.Pn == "EYDFA-20dBm")
                PnSnSettings.MaxPowerLimit = 20;
            if (PnSnSettings.Pn == "EYDFA-17dBm")
                PnSnSettings.MaxPowerLimit = 17;
            if (PnSnSettings.Pn == "EYDFA-33dBm")
                PnSnSettings.MaxPowerLimit = 33;

            return true;
        }

        /// <summary>
        /// Reads status code D3: byte 4 is the pump state, byte 5 the alarm bits, and from byte 6
        /// come words read low byte first. Temperatures are in hundredths of a kelvin, so a raw
        /// 29815 becomes 25.00 °C. The input-power word is divided by 1000 and converted to dBm, so
        /// 1000 gives 0 dBm. A reply shorter than 16 bytes returns false with a default status.
        /// </summary>
        public override bool GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xD3, 0x00, 0x00, 0x00 };
            status = new EDFA_LP.DeviceStatus();
            if (SendCommand(command, ref response) == true)
            {
                string s = BitConverter.ToString(response);
                if (response.Length < 16) return false;

                if (response[4] == 0)
                    PnSnSettings.PumpState = false;                    
                else
                    PnSnSettings.PumpState = true;
                // For EYDFA-33dBm the words are core temperature, two pump currents, input power
                // and output power; no pump temperature is filled in.
                if (PnSnSettings.Pn == "EYDFA-33dBm")
                {
                    int[] cmd_arr = ConvertToInt(response, 6, 16);
                    status.CoreTemperature = (cmd_arr[0] - 27315) / 100f;
                    status.PumpCurrent = cmd_arr[1] ;
                    status.Pump2Current = cmd_arr[2] ;
                    status.InputPower = (float)(Math.Round(ConvertmWtoDbm(cmd_arr[3] / 1000f), 2));
                    status.OutputPower = cmd_arr[4];
                    status.SytemAlarm = response[5];
                    status.SytemAlarmMessage = GetAlarmMessage(response[5]);
                    return true;
                }
                // For other models the words are core temperature, pump temperature, one word
                // whose meaning depends on WorkMode, then input power.
                int[] resp = ConvertToInt(response, 6, 15);
                status.CoreTemperature = (resp[0] - 27315) / 100f;
                status.PumpTemperature = (resp[1] - 27315) / 100f;
                // In ACC mode this word is pump current, and in APC mode it is output power; the
                // other field is set to 0.
                if (PnSnSettings.WorkMode == "ACC")
                {
                    status.PumpCurrent = resp[2] ;
                    status.OutputPower = 0;
                }
                else
                {
                    status.OutputPower = resp[2];
                    status.PumpCurrent = 0 ;
                }
                status.InputPower = (float)(Math.Round(ConvertmWtoDbm(resp[3] / 1000f), 2));
                status.SytemAlarm = response[5];
                status.SytemAlarmMessage = GetAlarmMessage(response[5]);


                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns only whether the status read succeeded; the pump state is stored in
        /// PnSnSettings.PumpState by GetDeviceStatus.
        /// </summary>
        public override bool GetPumpStatus()
        {
            EDFA_LP.DeviceStatus device = new();

            if (GetDeviceStatus(out device))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Byte 4 of the A2 reply: 0 means APC, and any other value means ACC.
        /// </summary>
        bool GetWorkMode()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xA2, 0x00, 0x00, 0x00 };
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;

                if (response[4] == 0)
                    PnSnSettings.WorkMode = "APC";
                else
                    PnSnSettings.WorkMode = "ACC";

                return true;
            }
            return false;
        }

        /// <summary>
        /// Bytes 12 to 20 are each written as a decimal number and joined, so 09 06 04 becomes
        /// "964". Bytes 22 and 23, low byte first, give the maximum current, and that value selects
        /// Pn: 0x26 0x02 is 550, which gives EYDFA-17dBm. The APC branch uses WorkMode as already
        /// stored, and GetDeviceSettings reads it only after this method runs.
        /// </summary>
        public override bool GetSerialNumber()
        {
            //             0  1  2  3  4  5  6  7  8  9 10 11 12 13 14 15 16 17 18 19 20 21 22 23 24
            //             AA 55 D1 00 17 00 00 09 06 04 02 10 08 03 03 00 00 00 00 00 00 02 26 00 00
            byte[] command = new byte[6] { 0xAA, 0x55, 0xD1, 0x00, 0x00, 0x00 };
            byte[] response = null;
            int[] data = new int[9];
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;

                for (int i = 0; i < 9; i++)
                {
                    byte[] temp = new byte[2] { response[12 + i], 0x00 }; //беру 2 байта из каждого из 9(от 12 до 20) байта
                    int cell = BitConverter.ToInt16(temp);
                    data[i] = cell;
                }
                byte[] tmp2 = new byte[2] { response[22], response[23] };
                int itemp = BitConverter.ToUInt16(tmp2); // беру 2 последних байта из пакета - они соответствуют максимаьному току
                // Byte values above 9 give two digits each, so Sn has no fixed length.
                PnSnSettings.Sn = string.Join("", data);
                PnSnSettings.MaxCurrentLimit = itemp;

                if (itemp == 550)  // либо ток 97 на номинальной мощности - 17дбм, либо ток 550 на 0 мощности 
                    PnSnSettings.Pn = "EYDFA-17dBm";
                if (itemp == 1000) // либо ток 232 на номинальной мощности - 20дбм, либо ток 1000 на 0 мощности 
                    PnSnSettings.Pn = "EYDFA-20dBm";
                if (itemp == 2000)
                {
                    PnSnSettings.Pn = "EYDFA-33dBm";
                    // The model reports 2000, but the stored limit is raised to 2100.
                    PnSnSettings.MaxCurrentLimit = 2100;
                }
                if (PnSnSettings.WorkMode == "APC")
                {
                    if (itemp == 100)
                        PnSnSettings.Pn = "EYDFA-20dBm";
                    if (itemp == 50000)
                        PnSnSettings.Pn = "EYDFA-17dBm";
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// For EYDFA-33dBm the current goes through the inverse of GetCurrentTarget's raw·1.2406 +
        /// 68.618. For example, 1309 gives 999.8, truncated to 999 and sent as AA 55 C3 02 E7 03 EA
        /// 00. On acknowledgement the requested value, not the raw one, is stored, then the method
        /// pauses 200 ms.
        /// </summary>
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            byte[] response = null;
            float val = currentvalue;
            if(PnSnSettings.Pn == "EYDFA-33dBm")
            {
                val = (float)((currentvalue - 68.618)/ 1.2406);
            }
            byte[] bytes = BitConverter.GetBytes((short)val);
            byte[] command1 = new byte[6] { 0xAA, 0x55, 0xC3, 0x02, bytes[0], bytes[1] };
            byte[] command2 = command1.Concat(CalculateCheckSum(command1, 4, command1.Length)).ToArray();
            if (SendCommand(command2, ref response) == true && this.IsCorrectAnswer(ref command2, ref response) == true)
            {
                PnSnSettings.OutPutPumpCurrentACC = currentvalue;
                Thread.Sleep(200);
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Decodes the C3 reply by mode and model. In ACC mode only EYDFA-33dBm turns the word into
        /// a rounded current. In APC mode the word is milliwatts ×100 for EYDFA-20dBm or ×1000
        /// otherwise, converted to dBm. Example: 10000 on a 17dBm unit is 10 mW, stored as 10 dBm.
        /// </summary>
        bool GetCurrentTarget()
        {
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC3, 0x00, 0x00, 0x00 };
            byte[] response = null;
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;
                byte[] tmp = new byte[2] { response[4], response[5] };
                if (PnSnSettings.WorkMode == "ACC" && PnSnSettings.Pn == "EYDFA-33dBm")
                {
                    PnSnSettings.OutPutPumpCurrentACC = (float)Math.Round(BitConverter.ToInt16(tmp) * 1.2406f + 68.618f);
                }
                if (PnSnSettings.WorkMode == "APC")
                {
                    if (PnSnSettings.Pn == "EYDFA-20dBm")
                    {
                        PnSnSettings.OutPutPowerTarget = ConvertmWtoDbm(BitConverter.ToUInt16(tmp) / 100.0f);
                    }
                    else
                    {
                        byte[] tmp2 = new byte[2] { response[4], response[5] };
                        PnSnSettings.OutPutPowerTarget = ConvertmWtoDbm(BitConverter.ToUInt16(tmp2) / 1000.0f);
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// These frames carry a precomputed checksum after the payload byte. Any mode other than
        /// APC or ACC is refused without sending.
        /// </summary>
        public override bool SetDeviceWorkMode(string mode)
        {
            byte[] command;
            switch (mode)
            {
                case "APC":
                    command = new byte[7] { 0xAA, 0x55, 0xA2, 0x01, 0x00, 0x00, 0x00 };
                    break;
                case "ACC":
                    command = new byte[7] { 0xAA, 0x55, 0xA2, 0x01, 0x01, 0x01, 0x00 };
                    break;
                default:
                    return false;
            }
            byte[] response = null;
            if (SendCommand(command, ref response) == true)
            {
                if (response.Length == 0)
                    return false;

                if (IsCorrectAnswer(ref command, ref response))
                    return true;
                else
                    return false;
            }
            return false;
        }



        public override bool SetTemperatureSeedLaser(float temperature)
        {
            byte[] response = null;
            // Hundredths of a kelvin, matching the status decoding: 25 °C gives 29815, sent as 77
            // 74 with checksum EB 00.
            byte[] bytes = BitConverter.GetBytes((short)((273.15f + temperature) * 100));
            byte[] command1 = new byte[6] { 0xAA, 0x55, 0xC7, 0x02, bytes[0], bytes[1] };
            byte[] command2 = command1.Concat(CalculateCheckSum(command1, 4, command1.Length)).ToArray();
            if (SendCommand(command2, ref response) == true && this.IsCorrectAnswer(ref command2, ref response) == true)
                return true;
            return false;
        }
        /// <summary>
        /// Only the channel's low byte is sent. Power is multiplied by 100 and truncated to a
        /// short, so 3.456 becomes 345. The checksum covers all three payload bytes.
        /// </summary>
        public override bool SetOutPutPowerTarget_MultyChanelMode(float powervalue, UInt16 chanel)
        {
            byte[] response = null;
            byte[] valbytes = BitConverter.GetBytes((short)(powervalue * 100));
            byte[] chanelbytes = BitConverter.GetBytes(chanel);
            byte[] command1 = new byte[7] { 0xAA, 0x55, 0xC4, 0x03, chanelbytes[0], valbytes[0], valbytes[1] };
            byte[] command2 = command1.Concat(CalculateCheckSum(command1, 4, command1.Length)).ToArray();
            if (SendCommand(command2, ref response) == true && this.IsCorrectAnswer(ref command2, ref response) == true)
                return true;
            return false;
        }

        /// <summary>
        /// Converts dBm to mW, then scales by 100 for EYDFA-20dBm or by 1000, capped at 50000, for
        /// other models, matching GetCurrentTarget's divisors. Example: 10 dBm is 10 mW, sent as
        /// 1000 or 10000. On a non-20dBm unit, 17 dBm is about 50119 and is capped to 50000.
        /// </summary>
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            byte[] response = null;

            float mW = ConvertDbmtomW(powervalue);
            ushort maxValue = 0;
            if (PnSnSettings.Pn == "EYDFA-20dBm")
                maxValue = (ushort)(mW * 100);
            else
            {
                maxValue = (ushort)Math.Min(mW * 1000.0f, 50000);
            }
            
            byte[] bytes = BitConverter.GetBytes(maxValue);
            byte[] command1 = new byte[6] { 0xAA, 0x55, 0xC3, 0x02, bytes[0], bytes[1] };
            byte[] command2 = command1.Concat(CalculateCheckSum(command1, 4, command1.Length)).ToArray();
            if (SendCommand(command2, ref response) == true && this.IsCorrectAnswer(ref command2, ref response) == true)
            {
                // Stores the requested dBm value, as GetCurrentTarget stores OutPutPowerTarget.
                PnSnSettings.OutPutPowerTarget = powervalue;
                Thread.Sleep(300);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Uses a 400 ms wait for this exchange and sets sleeptime back to 200 whether or not the
        /// send succeeds.
        /// </summary>
        public override bool RestoreFactorySettings()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xC2, 0x00, 0x00, 0x00 };
            sleeptime = 400;
            if (SendCommand(command, ref response) == true)
            {
                sleeptime = 200;
                return IsCorrectAnswer(ref command, ref response);
            }
            sleeptime = 200;
            return false;
        }

        /// <summary>
        /// Lengthens the wait like RestoreFactorySettings, but accepts any reply without checking
        /// the acknowledgement bytes.
        /// </summary>
        public override bool LockSettings()
        {
            byte[] response = null;
            byte[] command = new byte[6] { 0xAA, 0x55, 0xA1, 0x00, 0x00, 0x00 };
            sleeptime = 400;
            if (SendCommand(command, ref response) == true)
            {
                sleeptime = 200;
                return true;
            }
            sleeptime = 200;
            return false;
        }

        /// <summary>
        /// Pump off and on use fixed frames with payload 00 or 01, followed by its precomputed sum.
        /// </summary>
        public override bool SetPumpOFF()
        {
            byte[] response = null;
            byte[] command = new byte[7] { 0xAA, 0x55, 0xC1, 0x01, 0x00, 0x00 ,0x00 };
            if (SendCommand(command, ref response) == true && this.IsCorrectAnswer(ref command, ref response) == true)
                return true;
            return false;
        }
        public override bool SetPumpON()
        {
            byte[] response = null;
            byte[] command = new byte[7] { 0xAA, 0x55, 0xC1, 0x01, 0x01, 0x01, 0x00 };
            if (SendCommand(command, ref response) == true && this.IsCorrectAnswer(ref command, ref response) == true)
                return true;
            return false;
        }

        /// <summary>
        /// Adds the bytes from begin up to end (exclusive) and returns the total as two bytes, low
        /// byte first on a little-endian host; only the low 16 bits are kept. This hides rather
        /// than overrides the base's virtual CalculateCheckSum, so a call through a BaseAmplifier
        /// reference runs the base version.
        /// </summary>
        byte[] CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte[] resultSum = new byte[2];
            uint sum = 0;
            for (int i = begin; i < end; i++)
            {
                sum += cmd[i];
            }
            // A zero sum gives two zero bytes, the same as GetBytes would.
            if (sum == 0)
            {
                return resultSum;
            }
            else
            {
                return BitConverter.GetBytes((UInt16)sum);
            }
        }

        /// <summary>
        /// The command is ignored; any reply of at least seven bytes with bytes 4, 5 and 6 all zero
        /// counts as an acknowledgement.
        /// </summary>
        bool IsCorrectAnswer(ref byte[] _cmd, ref byte[] _resp)
        {

            if (_resp.Length < 7)
                return false;

            if (_resp[4] == 0 & _resp[5] == 0 & _resp[6] == 0)
                return true;
            else
                return false;
        }

        /// <summary>
        /// Unlike the base, each pair is read low byte first (on a little-endian host), so 0x2C
        /// 0x01 decodes to 300. Results go into a 50-entry array, the range end is exclusive and at
        /// most 50 words fit.
        /// </summary>
        protected override int[] ConvertToInt(byte[] resp, int startbyte, int lastbyte)
        {
            int[] result = new int[50];
            int j = 0;
            for (int i = startbyte; i < lastbyte; i += 2)
            {
                byte[] temp = new byte[2] { resp[i], resp[i + 1] };
                result[j] = BitConverter.ToInt16(temp, 0);
                j++;
            }
            return result;
        }

        /// <summary>
        /// Appends one line per set bit, starting from bit 0, and a code of 0 gives an empty
        /// string. Bits 0 and 1 add the same text. Example: 0x05 gives the laser-temperature and
        /// input-power lines.
        /// </summary>
        protected string GetAlarmMessage(byte alarmcode) 
        {
            string result = "";
            if ((alarmcode & (1<<0)) != 0) { result += "Laser temperature abnormal" + Environment.NewLine; }
            if ((alarmcode & (1<<1)) != 0) { result += "Laser temperature abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<2)) != 0) { result += "Input power abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<3)) != 0) { result += "Pump temperature abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<4)) != 0) { result += "Pump power of first-satge amplifier abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<5)) != 0) { result += "Seed laser power abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<6)) != 0) { result += "Pump power of second-stage amplifier abnormal" + Environment.NewLine;}
            if ((alarmcode & (1<<7)) != 0) { result += "Saving data error" + Environment.NewLine;}
            return result;
        }

        /// <summary>
        /// A raw input power of 0 gives negative infinity dBm, which GetDeviceStatus then stores.
        /// </summary>
        float ConvertmWtoDbm(float mW)
        {
            return (float)(10 * Math.Log10(mW));

        }
        float ConvertDbmtomW(float dbm)
        {
            return (float)Math.Pow(10, (dbm / 10.0));
        }
    }
}
