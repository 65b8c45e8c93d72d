/*
 * Drives an amplifier over a serial link using fixed-header binary frames. Each command is a byte
 * array whose last byte is the two's-complement checksum of bytes 2 through the second-to-last.
 * Commands go out through the base class's SendCommand, and replies are parsed by index into the
 * shared PnSnSettings object or into a DeviceStatus. GetDeviceSettings reads, in this order, the
 * serial and part numbers, the thresholds, the calibration and the settings, and it derives
 * ModelPower from the part number, which the ModelPower checks elsewhere rely on. When ModelPower
 * is 40, work mode and ACC current are also sent to a second command, and output power is computed
 * from cached settings.
 */
namespace EDFA_NET6
{
    using System;
    using System.Xml.Serialization;
    using System.IO.Ports;
    using EDFA_LP;

    /// <summary>
    /// EDFA-PM, EDFA-B, EDFA-T type EDFA.
    /// </summary>
    class Amplifier_M : BaseAmplifier
    {
        /// <summary>
        /// The port is opened at 115200 baud with 8 data bits and one stop bit. ParutyParam is
        /// never assigned, so it keeps default(Parity), which is Parity.None.
        /// </summary>
        private int BaudRateParam = 115200;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        private Parity ParutyParam;
        /// <summary>
        /// Timeouts are in milliseconds and are applied to each port that Connect builds.
        /// </summary>
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;

        /// <summary>
        /// Compared with "EDFA-PM" in GetDeviceStatus and passed to SetCalibration. The
        /// parameterless constructor leaves it null.
        /// </summary>
        private string EDFA_Type; //BoosterT1, PremPM1, BoosterT2, PremPM2

        public Amplifier_M(string type)
        {
            this.EDFA_Type = new string(type);
        }

        public Amplifier_M() : base()
        {
        }

        public override bool Connect()
        {
            // A new SerialPort is built only when PortNameParam is set; otherwise Connect opens
            // whatever EdfaSerialPort already holds.
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
            }

            try
            {
                EdfaSerialPort.Open();
                // TempCurrent is reset only when Open does not throw. An Open failure is
                // swallowed, and the caller learns the outcome only from IsOpen.
                PnSnSettings.TempCurrent = 0;

            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }

            return EdfaSerialPort.IsOpen;
        }

        /// <summary>
        /// Returns the byte that makes bytes begin..end-1 plus the result sum to zero modulo 256.
        /// For example, in GetSeetings' frame bytes 2..7 sum to 0x6F+0x2E = 0x9D, and 0xFF-0x9D+1 =
        /// 0x63, which is the literal last byte. A zero sum yields 0x100, which the cast turns into
        /// 0x00.
        /// </summary>
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte sum = 0x00;

            for (int i = begin; i < end; i++)
            {
                sum += cmd[i];
            }

            return (byte)(0xFF - sum + 0x01);
        }

        public override bool LockSettings()
        {
            // True only when a connection exists and GetSerialNumber has stored a non-empty serial
            // number.
            if (IsConnected && PnSnSettings.Sn != "")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        public override bool GetSerialNumber()
        {
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x1F, 0x00, 0x72 };
            byte[] response = null;


            // Succeeds only when both the serial number and, through GetPnNumber, the part number
            // are read.
            if (SendCommand(cmd, ref response))
            {
                if (response.Length == 0) { return false; }

                // The serial number is 16 ASCII bytes starting at reply byte 8, with surrounding
                // spaces trimmed.
                PnSnSettings.Sn = ReadToASCII(response, 0x8, 16).Trim();
                if (GetPnNumber()) { return true; }
                else { return false; }

            }

            return false;
        }

        private bool GetPnNumber()
        {
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x1E, 0x00, 0x73 };
            byte[] response = null;


            if (SendCommand(cmd, ref response))
            {
                if (response.Length == 0) { return false; }

                // Left untrimmed, so the character positions 6 and 7 used by GetDeviceSettings map
                // straight to reply bytes 14 and 15.
                PnSnSettings.Pn = ReadToASCII(response, 0x8, 16);
                return true;
            }

            return false;
        }

        public override bool GetDeviceStatus(out DeviceStatus status)
        {
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x2F, 0x00, 0x62 };
            byte[] response = null;
            status = new DeviceStatus();

            if (SendCommand(cmd, ref response))
            {

                // Replies shorter than 27 bytes are rejected before any index is read, and status
                // then holds a fresh DeviceStatus.
                if (response.Length < 27)
                {
                    return false;
                }

                int[] StatusParams = ConvertToInt(response, 0x0A, 0x1F);

                // Scaling depends on the field: powers are in hundredths, temperatures and the
                // preamp and TEC currents are in tenths, and the pump currents are used as
                // received.
                status.InputPower = (StatusParams[6]) / 100f;
                // For the EDFA-PM type, the calibrated preamp value also replaces the raw input
                // power read just above.
                if (this.EDFA_Type == "EDFA-PM")
                {
                    status.OutputPower980Preamplifier = MathF.Round(calculateCalubrationInput((StatusParams[7]) / 100f), 2);
                    status.InputPower = status.OutputPower980Preamplifier;
                }
                else
                {
                    status.OutputPower980Preamplifier = (StatusParams[7]) / 100f;
                }
                // For ModelPower 40, output power is derived from the cached pump state, mode and
                // target rather than from this reply, so it reflects the last GetSeetings call.
                if (PnSnSettings.ModelPower == 40)
                {
                    status.OutputPower = this.CalcialteOutput();
                }
                else
                {
                    status.OutputPower = MathF.Round(calculateCalubrationX((StatusParams[8]) / 100f), 2);
                }
                status.OutputPower2 = MathF.Round(calculateCalubrationX((StatusParams[9]) / 100f), 2);
                status.PreAmpCurrent = (StatusParams[2]) / 10f;
                status.PumpCurrent = (StatusParams[4]);
                status.Pump2Current = (StatusParams[5]);
                status.PumpTECCurrent = (StatusParams[3]) / 10f;
                status.PumpTemperature = (StatusParams[0]) / 10f;
                status.CoreTemperature = (StatusParams[1]) / 10f;
                status.SytemAlarm = (byte)StatusParams[10];
                status.SytemAlarmMsg = CaluclateAlarm((byte)StatusParams[10]);
                return true;
            }
            return false;
        }

        public override bool SetDeviceWorkMode(string mode)
        {
            // Both && operators short-circuit. An unknown mode or a failed first command stops at
            // SetDeviceWorkMode1, and the second command is sent only when ModelPower is 40.
            return this.SetDeviceWorkMode1(mode) && (PnSnSettings.ModelPower != 40 || this.SetDeviceWorkMode2(mode));

        }

        public bool SetDeviceWorkMode1(string mode)
        {
            byte value;
            // APC maps to 0 and ACC to 1. Any other string fails before anything is sent.
            switch (mode)
            {
                case "APC": value = 0x00; break;
                case "ACC": value = 0x01; break;
                default: return false;
            }

            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x21, 0x02, /*工作模式*/ 0x00, value, /*校验和*/ 0x00 };
            // The checksum covers bytes 2 up to the one before it, so it must be written after the
            // mode byte is placed.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                if (!IsCorrectAnswer(cmd, response)) { return false; }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same frame as SetDeviceWorkMode1 apart from command byte 6.
        /// </summary>
        public override bool SetDeviceWorkMode2(string mode)
        {
            byte value;
            switch (mode)
            {
                case "APC": value = 0x00; break;
                case "ACC": value = 0x01; break;
                default: return false;
            }

            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x29, 0x02, /*工作模式*/ 0x00, value, /*校验和*/ 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                if (!IsCorrectAnswer(cmd, response)) { return false; }
                return true;
            }

            return false;
        }

        public override bool SetOutPutPowerTarget(float powervalue)
        {
            // For ModelPower 40, the requested total output is first mapped back through the
            // inverse of the APC line in CalcialteOutput.
            if (PnSnSettings.ModelPower == 40)
            {
                powervalue = this.CalcialDesiredTotalPower(powervalue);
            }
            // The calibrated value times ten is truncated to an unsigned integer, and only its low
            // 16 bits are sent, high byte first on a little-endian machine. For example, 20.5
            // after calibration becomes 205 = 0x00CD and is sent as 0x00, 0xCD.
            byte[] value = BitConverter.GetBytes((uint)(this.calculateCalubrationY(powervalue) * 10));
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x25, 0x02, value[1], value[0], 0x00 };
            //x.dd f(x)=-1.21947E-14x^(4)+2.83423E-10x^(3)-2.50567E-06x^(2)+0.010893x+18.1444355 Output Power x, f(x) Pump Current
            //x.x dd f(x) = 0.8276x+6.7634	Output Power x, f(x) Input Power


            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                // Settings are re-read before the answer is judged, so the cached values refresh
                // even when the answer check fails.
                GetSeetings();
                return IsCorrectAnswer(cmd, response) ? true : false;
                //Requesting seettings for checking if values have changed

            }
            return false;
        }

        /// <summary>
        /// Differs from SetOutPutPowerTarget only in command byte 6 and in skipping the ModelPower
        /// 40 conversion.
        /// </summary>
        public override bool SetOutPutPowerTarget2(float powervalue)
        {
            byte[] value = BitConverter.GetBytes((uint)(this.calculateCalubrationY(powervalue) * 10));
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x28, 0x02, value[1], value[0], 0x00 };

            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                GetSeetings();
                return IsCorrectAnswer(cmd, response) ? true : false;
                //Requesting seettings for checking if values have changed

            }
            return false;
        }

        public override bool SetACCPumpCurrent(float currentvalue)
        {
            // The first command must succeed. For ModelPower 40, settings are then refreshed and
            // the same current goes to SetACCPumpCurrent2, whose result becomes the overall
            // result.
            if (this.SetACCPumpCurrent1(currentvalue))
            {
                if (PnSnSettings.ModelPower == 40)
                {
                    GetSeetings();
                    return this.SetACCPumpCurrent2(currentvalue);
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool SetACCPumpCurrent1(float currentvalue)
        {
            // The current is truncated to an unsigned integer, and its low 16 bits are sent high
            // byte first on a little-endian machine. For example, 1500 = 0x05DC is sent as 0x05,
            // 0xDC.
            byte[] value = BitConverter.GetBytes((uint)currentvalue);
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x23, 0x02, value[1], value[0], 0x00 };

            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                //Requesting seettings for checking if values have changed
                GetSeetings();
                // Success here means the third-to-last reply byte equals the checksum byte sent;
                // this is not the sum comparison that IsCorrectAnswer makes.
                return cmd[cmd.Length - 1] == response[response.Length - 3] ? true : false;
            }
            return false;
        }

        /// <summary>
        /// Same as SetACCPumpCurrent1 except for command byte 6.
        /// </summary>
        public override bool SetACCPumpCurrent2(float currentvalue)
        {
            byte[] value = BitConverter.GetBytes((uint)currentvalue);
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x24, 0x02, value[1], value[0], 0x00 };

            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                //Requesting seettings for checking if values have changed
                GetSeetings();
                return cmd[cmd.Length - 1] == response[response.Length - 3] ? true : false;
            }
            return false;
        }


        public override bool SetPumpON()
        {
            // Data 0x00 turns the pump on, and GetSeetings reads 0 in its status slot as pump on.
            // The fixed checksum 0x6F is what CalculateCheckSum gives: 0x6F+0x20+0x02 = 0x91, and
            // 0x100-0x91 = 0x6F.
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x20, 0x02, /*Data*/ 0x00, 0x00, /*Checksum*/ 0x6F };
            byte[] response = null;


            if (SendCommand(cmd, ref response))
            {
                this.GetSeetings();
                return IsCorrectAnswer(cmd, response);
            }

            return false;
        }

        public override bool SetPumpOFF()
        {
            // Data 0x01 turns the pump off, and the checksum drops by one to 0x6E to match.
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x20, 0x02, /*Data*/ 0x00, 0x01, /*Checksum*/ 0x6E };
            byte[] response = null;


            if (SendCommand(cmd, ref response))
            {
                this.GetSeetings();
                return IsCorrectAnswer(cmd, response);
            }

            return false;
        }

        public override bool GetPumpStatus()
        {
            // No pump status is returned here; it lands in PnSnSettings.PumpState when the
            // settings read succeeds.
            if (this.GetSeetings())
            {
                return true;
            }
            return false;
        }


        private bool GetThresholds()
        {
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x5F, 0x00, 0x32 };
            // The literal last byte already equals the computed checksum (0x6F+0x5F = 0xCE, and
            // 0x100-0xCE = 0x32), so recomputing leaves it unchanged.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] response = null;

            if (SendCommand(cmd, ref response))
            {
                if (response.Length == 0) { return false; }
                // Ten four-byte values are read from reply byte 8 onward. The last two are in
                // tenths, and the rest are stored as received.
                int[] Values = ConvertToInt4Bytes(response, 8, 47);
                PnSnSettings.MaxPrePumpCurrent = Values[0];
                PnSnSettings.MaxPrePumpDAC = Values[1];
                PnSnSettings.MaxPrePumpTECCurrent = Values[2];
                PnSnSettings.MaxPrePumpTECDAC = Values[3];
                PnSnSettings.CurrentThreshold = Values[4];
                PnSnSettings.MaxDAC = Values[5];
                PnSnSettings.CurrentThreshold2 = Values[6];
                PnSnSettings.MaxDAC2 = Values[7];
                PnSnSettings.InputPowerLOSThreshold = Values[8] / 10f;
                PnSnSettings.PumpTempHighThreshold = Values[9] / 10f;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills cached state that CalcialteOutput reads: pump state, work mode, ACC current and
        /// target. Both power targets pass through calculateCalubrationX, so SetCalibration must
        /// already have run.
        /// </summary>
        private bool GetSeetings()
        {
            byte[] cmd = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, 0x2E, 0x00, 0x63 };
            byte[] response = null;


            if (SendCommand(cmd, ref response))
            {
                // Replies under 32 bytes are rejected and leave the cached settings as they were.
                if (response.Length < 32) { return false; }

                int[] StatusParams = ConvertToInt(response, 0x8, 27);

                // Zero means on, matching the 0x00 data byte that SetPumpON sends.
                if (StatusParams[0] == 0) { PnSnSettings.PumpState = true; }
                else { PnSnSettings.PumpState = false; }

                // Any value other than 1 is read as APC, for both channels.
                if (StatusParams[1] == 1) { PnSnSettings.WorkMode = "ACC"; }
                else { PnSnSettings.WorkMode = "APC"; }
                if (StatusParams[2] == 1) { PnSnSettings.WorkMode2 = "ACC"; }
                else { PnSnSettings.WorkMode2 = "APC"; }

                PnSnSettings.OutPutPumpCurrentACC = (StatusParams[6]);
                PnSnSettings.OutPutPumpCurrentACC2 = (StatusParams[7]);
                // Targets arrive in tenths, unlike the hundredths used for powers in
                // GetDeviceStatus.
                PnSnSettings.OutPutPowerTarget = calculateCalubrationX((StatusParams[8]) / 10f);
                PnSnSettings.OutPutPowerTarget2 = calculateCalubrationX((StatusParams[9]) / 10f);
                return true;
            }

            return false;
        }

        public override Boolean GetDeviceSettings()
        {
            if (!GetSerialNumber())
            {
                return false;
            }

            if (!GetThresholds())
            {
                return false;
            }

            // Order matters here: SetCalibration needs the serial number read above, and
            // GetSeetings below applies the calibration it sets.
            this.SetCalibration(this.EDFA_Type, PnSnSettings.Sn);

            if (!GetSeetings()) { return false; }

            // ModelPower comes from characters 6 and 7 of the part number. A part number shorter
            // than eight characters, or with non-digits there, throws instead of returning false.
            // For example, "33" gives ModelPower 33 and, without XML limits, current limits 1500
            // to 9000 and power limits 20 to 34.
            string m_power = (PnSnSettings.Pn.ToCharArray()[6]).ToString() + (PnSnSettings.Pn.ToCharArray()[7]).ToString();
            PnSnSettings.ModelPower = Convert.ToInt32(m_power);

            // When XmlLimitsFlag is set, the limits already in PnSnSettings are kept.
            if (!PnSnSettings.XmlLimitsFlag)
            {

                switch (m_power)
                {
                    case "26":
                        PnSnSettings.MinCurrentLimit = 2000;
                        PnSnSettings.MaxCurrentLimit = 6000;
                        PnSnSettings.MinPowerLimit = 15;
                        PnSnSettings.MaxPowerLimit = 24.5F;
                        // Only the 26 case sets UseMwPowerUnits; the other cases leave it as it
                        // was.
                        PnSnSettings.UseMwPowerUnits = false;
                        break;
                    case "27":
                        PnSnSettings.MinCurrentLimit = 500;
                        PnSnSettings.MaxCurrentLimit = 4700;
                        PnSnSettings.MinPowerLimit = 13;
                        PnSnSettings.MaxPowerLimit = 28;
                        break;
                    case "30":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 17;
                        PnSnSettings.MaxPowerLimit = 31;
                        break;
                    case "33":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 20;
                        PnSnSettings.MaxPowerLimit = 34;
                        break;
                    case "37":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 23;
                        PnSnSettings.MaxPowerLimit = 38;
                        break;
                    case "40":
                        PnSnSettings.MinCurrentLimit = 1000;
                        PnSnSettings.MaxCurrentLimit = 9500;
                        PnSnSettings.MinPowerLimit = 30;
                        PnSnSettings.MaxPowerLimit = 41;
                        break;
                    // Any other two-character code gets the widest ranges.
                    default:
                        PnSnSettings.MinCurrentLimit = 500;
                        PnSnSettings.MaxCurrentLimit = 18500;
                        PnSnSettings.MinPowerLimit = 10;
                        PnSnSettings.MaxPowerLimit = 40;
                        break;
                }
            }
            return true;
        }



        /// <summary>
        /// Compares the byte sums, modulo 256, of positions 2 through the second-to-last of the
        /// command and of the reply. A reply repeating those bytes passes, as does any other reply
        /// whose sum matches.
        /// </summary>
        private bool IsCorrectAnswer(byte[] _cmd, byte[] _answer)
        {
            byte _cmdchksum = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);
            byte _answerchksum = CalculateCheckSum(_answer, 2, _answer.Length - 1);
            return _cmdchksum == _answerchksum;
        }

        /// <summary>
        /// Returns "Error" for a null reply. Otherwise it decodes byteCount bytes from startByte
        /// and throws if the reply is too short.
        /// </summary>
        public string ReadToASCII(byte[] ans, int startByte, int byteCount)
        {
            var asciiEncoding = new System.Text.ASCIIEncoding();
            if (ans != null)
            {
                return asciiEncoding.GetString(ans, startByte, byteCount);
            }
            else
            {
                return "Error";
            }
        }

        private string CaluclateAlarm(byte alarm)
        {
            byte OUTLOSMask = 0x01;
            byte INPLOSMask = 0x02;
            byte TMPHighMask = 0x04;
            byte PumpCurrentMask = 0x08;
            byte PumpTempMask = 0x10;
            byte TECCurrentMask = 0x20;
            byte PumpONOFFMask = 0x40;
            byte AlarmMask = 0x70;

            // When bits 4, 5 and 6 are all set, the result is "No Alarms" whatever bits 0 to 3
            // hold; for example, 0x71 gives "No Alarms".
            if ((alarm & AlarmMask) == AlarmMask) { return "No Alarms"; }

            // Bits 0 to 3 are tested in order and the first set bit decides, so 0x03 reports only
            // "Output LOS".
            if ((alarm & OUTLOSMask) == OUTLOSMask) { return "Output LOS"; }
            if ((alarm & INPLOSMask) == INPLOSMask) { return "Input LOS"; }
            if ((alarm & TMPHighMask) == TMPHighMask) { return "Device temperature"; }
            if ((alarm & PumpCurrentMask) == PumpCurrentMask) { return "Pump current"; }
            if ((alarm & PumpTempMask) != PumpTempMask) { return "Pump temperature"; }
            if ((alarm & TECCurrentMask) != TECCurrentMask) { return "TEC current"; }
            if ((alarm & PumpONOFFMask) != PumpONOFFMask) { return "Pump ON/OFF"; }
            return "Error getting alarm status";
            /*      
             *      bit0 	1 – Output LOS Trigger Point
                    bit1	1 – Input LOS Trigger Point
                    bit2	1 – Device temperature is too high
                    bit3	1 – Pump current is too high
                    bit4	1 – The temperature of the pump LD
                    bit5	1 – Water-Cooled  plate alarm
                    bit6	1 –  Pump ON/OFF state
                    */


        }
        /// <summary>
        /// Dirty adhoc solution.
        /// Calculaes total output owner relationship
        /// Proper way would be to map third degree function
        /// </summary>
        /// <returns></returns>
        private float CalcialteOutput()
        {
            // -99 is returned when the pump is off or the work mode is neither APC nor ACC.
            float OT = -99;
            if (PnSnSettings.PumpState)
            {
                if (PnSnSettings.WorkMode == "APC")
                {
                    // APC uses a straight line on the cached target; for example, a target of
                    // 28.08 gives 0.8276*28.08+6.7634 ≈ 30.00.
                    OT = 0.8276f * PnSnSettings.OutPutPowerTarget + 6.7634f;
                    return (float)Math.Round(OT,2);
                }
                else if (PnSnSettings.WorkMode == "ACC")
                {
                    double x = PnSnSettings.OutPutPumpCurrentACC;
                    OT = -3.3148632f - 14f * PnSnSettings.OutPutPumpCurrentACC;
                    // ACC uses a quartic in the cached pump current, rounded to two places. For
                    // example, a current of 1000 gives -0.0122+0.2834-2.5057+10.8933+18.1444 ≈
                    // 26.80.
                    OT = (float)Math.Round(-0.0000000000000121947 * (Math.Pow(x, 4)) + 0.000000000283423 * (Math.Pow(x, 3)) - 0.00000250567 * (Math.Pow(x, 2)) + 0.0108933 * x + 18.1444, 2);
                }
            }
            return OT;
        }

        private float CalcialDesiredTotalPower(float target)
        {
            // Inverse of the APC line in CalcialteOutput: a total of 30 gives (30-6.7634)/0.8276 ≈
            // 28.08, which that line maps back to 30.
            return (target - 6.7634f) / 0.8276f; 
        }

    }
}
