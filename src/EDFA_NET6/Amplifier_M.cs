/*
 * Drives one amplifier family over a serial link with fixed binary frames. Each frame starts 0x55
 * 0xaa, has a byte at index 6 that differs per request and a byte at index 7 equal to the number
 * of data bytes, and ends in a one-byte checksum. Connect opens the port. GetDeviceSettings then
 * reads the serial and part numbers, thresholds and current settings into the shared PnSnSettings
 * object and derives current and power limits from the model power. Setters send one frame,
 * usually refresh PnSnSettings through GetSeetings, and judge success from the reply. Models whose
 * power is 40 have the mode and current commands repeated for a second pump.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO.Ports;

namespace EDFA_NET6
{
    /// <summary>
    /// The class is responsible for establishing communication with the controller of the optical amplifier EDFA-PM\EDFA LP SERIES.
    /// </summary>
    class Amplifier_M : EDFA_LP.BaseAmplifier
    {
        //For EDFA LP-40dBm
        private int BaudRateParam = 115200;
        /// <summary>
        /// Link settings are 115200 baud, 8 data bits, no parity and one stop bit. The timeouts are
        /// in milliseconds, so a read or write that stalls fails after 300 ms.
        /// </summary>
        private int DataBitsParam = 8;
        private Parity ParutyParam = Parity.None;
        private StopBits StopBitsParam = StopBits.One;
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;

        /// <summary>
        /// Family name given to the constructor. GetDeviceStatus compares it with "EDFA-PM" to
        /// choose how the second power reading is corrected, and GetDeviceSettings passes it to
        /// SetCalibration. The parameterless constructor leaves it null, which takes the non-PM
        /// branch.
        /// </summary>
        private string EDFA_Type;

        /// <summary>
        /// A serial number listed here supplies the model-power string directly, in place of the
        /// two digits GetDeviceSettings would take from the part number. The lookup is an exact
        /// match against the trimmed serial number.
        /// </summary>
        private Dictionary<string, string> SnSpecialPower = new Dictionary<string, string> 
        {
            {"X5010861", "27"},
            {"X5010862", "27"},
            {"X5010863", "23"},
            {"X5010661", "37"},
            {"X5011862", "33"},
            {"X5011861", "37"},
            {"X5011868", "37"},
            {"X5011866", "37"},
            {"X5011867", "37"},
            {"X5011869", "37"}
        };

        /// <summary>
        /// Initializing object Amplifier
        /// </summary>
        public Amplifier_M(string type) 
        {
            EDFA_Type = type;
        }

        public Amplifier_M() { }

        /// <summary>
        /// The method establishes communication with the optical amplifier EDFA-PM/EDFA-LP.
        /// When communication with the EDFA is initialized, the vast majority of methods of the EDFA class are available.
        /// </summary>
        public override bool Connect()
        {
            // With no port name, the SerialPort already held in EdfaSerialPort is opened with its
            // own settings.
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = this.ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = this.WriteTimeoutParam;
            }

            // SerialPort.Open throws when the port is missing, busy or already open, and the catch
            // turns that into the IsOpen result, so an already open port still reports true.
            // TempCurrent is reset only after a successful open.
            try
            {
                EdfaSerialPort.Open();
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception) { return EdfaSerialPort.IsOpen; }
            

            return EdfaSerialPort.IsOpen;
        }

        /// <summary>
        /// Returns the two's complement of the byte sum from begin up to, but not including, end,
        /// so those bytes plus the checksum add to 0 modulo 256. For the settings request, 0x6f +
        /// 0x2e = 0x9d and 0x100 - 0x9d = 0x63, the byte that ends that frame. A zero sum gives 0,
        /// because 0x100 wraps in the byte cast.
        /// </summary>
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte val = 0;
            for (int i = begin; i < end; i++)
                val += cmd[i];

            return ((byte)(0xFF - val + 1));
        }

        /// <summary>
        /// Settings count as locked once a connection exists and GetSerialNumber has stored a
        /// non-empty serial number.
        /// </summary>
        public override bool LockSettings()
        {
            if (IsConnected && PnSnSettings.Sn != "")
                return true;
            else
                return false;
        }

        public override bool GetSerialNumber()
        {            
            // The last byte is the checksum already worked out as CalculateCheckSum would give it:
            // 0x6f + 0x1f = 0x8e and 0x100 - 0x8e = 0x72.
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x1f, 0x00, 0x72 };
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length == 0) return false;
                // The serial number is the 16 ASCII bytes from index 8 of the reply, with
                // surrounding spaces trimmed.
                PnSnSettings.Sn = ReadToASCII(rByte, 8, 16).Trim();

                // The part number is read straight after, so success means both numbers are
                // stored. A failed part-number read fails the whole call even though Sn is already
                // set.
                if (GetPnNumber())
                {
                    return true;
                }
                else
                    return false;
            }
            return false;
        }

        private bool GetPnNumber()
        {
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x1e, 0x00, 0x73 };
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length == 0) return false;
                // Same 16-byte field as the serial number but kept untrimmed, so GetDeviceSettings
                // indexes characters 6 and 7 of the raw text.
                PnSnSettings.DevicePn = ReadToASCII(rByte, 8, 16);
                return true;
            }
            return false;

        }

        public override bool GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x2F, 0x00, 0x62 };
            byte[] rByte = null;

            status = new EDFA_LP.DeviceStatus();
            if (SendCommand(cmd, ref rByte))
            {
                // A reply under 27 bytes is rejected before anything is decoded.
                if (rByte.Length < 27) return false;
                int[] values = this.ConvertToInt(rByte, 10, 31);
                        
                // Powers arrive in hundredths, and temperatures and the pre-amplifier and TEC
                // currents in tenths, while both pump currents are used as they come. Example:
                // values[0] of 453 gives a pump temperature of 45.3, and values[8] of 2350 gives
                // 23.5 before calibration.
                status.InputPower = (float)(values[6] / 100.0);
                // Only the "EDFA-PM" family passes the second power reading through
                // calculateCalubrationInput. Other families take it scaled but uncorrected.
                // On EDFA-PM the calibrated reading also replaces the input power.
                if (EDFA_Type == "EDFA-PM")
                {
                    status.OutputPower980Preamplifier = (float)Math.Round(calculateCalubrationInput(values[7] / 100f), 2);
                    status.InputPower = status.OutputPower980Preamplifier;
                }                
                else 
                    status.OutputPower980Preamplifier = (float)(values[7] / 100.0);
                
                // Both output readings pass through calculateCalubrationX and are rounded to two
                // decimals. Model power 40 does not use the first one; its output is estimated
                // from the stored settings by CalcialteOutput.
                if (PnSnSettings.ModelPower == 40)
                    status.OutputPower = CalcialteOutput();
                else
                    status.OutputPower = (float)Math.Round(calculateCalubrationX(values[8] / 100f), 2);
                status.OutputPower2 = (float)Math.Round(calculateCalubrationX(values[9] / 100f), 2);
                status.PreAmpCurrent = (float)(values[2] / 10.0);
                status.PumpCurrent = values[4];
                status.Pump2Current = values[5];
                status.PumpTECCurrent = (float)(values[3] / 10.0);
                status.PumpTemperature = (float)(values[0] / 10.0);
                status.CoreTemperature = (float)(values[1] / 10.0);
                // The eleventh value carries the alarm bits. SytemAlarm keeps that raw byte,
                // and CaluclateAlarm writes 0 into it when it finds no alarm.
                status.SytemAlarm = (byte)values[10];
                status.SytemAlarmMessage = CaluclateAlarm((byte)values[10], ref status.SytemAlarm);
                return true;
            }
            return false;

        }

        /// <summary>
        /// The method allows you to select the operating mode of the 2 pumaps of the EDFA-PM amplifier: ACC or APC, 
        /// where the first APC is set by the power meter integrated into the amplifier, 
        /// and the second ACC, the current that is set to the amplifier pump laser via the SetACCPumpCurrent() method.
        /// ACC means Automatic Current Contol, APC -  Automatic Power Control
        /// </summary>
        /// <param name="mode"> Mode string param "APC" or "ACC"</param> 
        public override bool SetDeviceWorkMode(string mode)
        {
            // The second pump is addressed only for model power 40. Because && stops at the first
            // false, a failed first command means the second is never sent.
            return SetDeviceWorkMode1(mode) && (PnSnSettings.ModelPower== 40 ? SetDeviceWorkMode2(mode):true);
        }
        /// <summary>
        /// Sets the first pump's mode: "APC" puts 0 and "ACC" puts 1 in the second data byte. Any
        /// other string returns false before anything is sent.
        /// </summary>
        public bool SetDeviceWorkMode1(string mode)
        {
            byte i;

            switch (mode)
            {
                case "APC":
                    i = 0;
                    break;
                case "ACC":
                    i = 1;
                    break;
                default:
                    return false;
            }
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x21, 0x02, 0x00, i, 0x00 };
            // The checksum covers index 2 up to the reserved last slot and is written into that
            // slot.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (IsCorrectAnswer(cmd, rByte)) return true;
                else return false;
            }
            return false;
        }

        /// <summary>
        /// Same frame as SetDeviceWorkMode1 with a different byte at index 6, sent for the second
        /// pump.
        /// </summary>
        public override bool SetDeviceWorkMode2(string mode)
        {
            byte i;

            switch (mode)
            {
                case "APC":
                    i = 0;
                    break;
                case "ACC":
                    i = 1;
                    break;
                default:
                    return false;
            }
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x29, 0x02, 0x00, i, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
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
        /// <param name="powervalue"> OutPut Power value</param>
        public override bool SetOutPutPowerTarget(float powervalue)
        {            
            // The target is calibrated, scaled to tenths and truncated, and its low 16 bits are
            // sent high byte first. Example: a calibrated 23.5 becomes 235, or 0x00EB, so the data
            // bytes are 0x00 and 0xEB.
            byte[] value = BitConverter.GetBytes((uint)(calculateCalubrationY(powervalue)*10));
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x25, 0x02, value[1], value[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                // Settings are refreshed before the reply is checked, so PnSnSettings holds the
                // device's target even when the check then fails.
                GetSeetings();
                return IsCorrectAnswer(cmd, rByte);
            }
            
            return false;
        }

        /// <summary>
        /// Same encoding as SetOutPutPowerTarget, sent with a different byte at index 6.
        /// </summary>
        public override bool SetOutPutPowerTarget2(float powervalue)
        {
            byte[] value = BitConverter.GetBytes((uint)(calculateCalubrationY(powervalue) * 10));
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x28, 0x02, value[1], value[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                GetSeetings();
                return IsCorrectAnswer(cmd, rByte);
            }

            return false;
        }

        /// <summary>
        /// The method allows you to set the operating current of the EDFA pumping laser.
        /// </summary>
        /// <param name="currentvalue"> Current value</param>
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            // For model power 40, the first pump's new value is read back into PnSnSettings before
            // the second pump is set.
            if (!SetACCPumpCurrent1(currentvalue)) return false;
            if (PnSnSettings.ModelPower == 40)
            {
                GetSeetings();
                return SetACCPumpCurrent2(currentvalue);
            }

            return true;
                

        }

        public bool SetACCPumpCurrent1(float currentvalue)
        {
            // The current is truncated to a whole number without scaling, and its low 16 bits go
            // high byte first: 2500 becomes 0x09C4, sent as 0x09 and 0xC4.
            byte[] value = BitConverter.GetBytes((uint)currentvalue);
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x23, 0x02, value[1], value[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;
              
            if (SendCommand(cmd, ref rByte))
            {
                GetSeetings();
                return cmd[cmd.Length - 1] == rByte[rByte.Length - 3];
            }
            return false;
        }

        /// <summary>
        /// Same frame as SetACCPumpCurrent1 with a different byte at index 6, sent for the second
        /// pump.
        /// </summary>
        public override bool SetACCPumpCurrent2(float currentvalue)
        {
            byte[] value = BitConverter.GetBytes((uint)currentvalue);
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x24, 0x02, value[1], value[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;

            if (SendCommand(cmd, ref rByte))
            {
                GetSeetings();
                return cmd[cmd.Length - 1] == rByte[rByte.Length - 3];
            }
            return false;
        }
        /// <summary>
        /// The method turns on the EDFA-LP amplifier pump laser
        /// </summary>
        public override bool SetPumpON()
        {
            // Data byte 0 switches the pump on. The final 0x6f is the precomputed checksum: 0x6f +
            // 0x20 + 0x02 = 0x91 and 0x100 - 0x91 = 0x6f.
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x20, 0x02, 0x00, 0x00, 0x6f };
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                GetSeetings();
                return IsCorrectAnswer(cmd, rByte);
            }
            return false;
        }

        /// <summary>
        /// The method turns off the EDFA-LP amplifier pump laser
        /// </summary>
        public override bool SetPumpOFF()
        {            
            // Data byte 1 switches the pump off, so the checksum drops by one to 0x6e.
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x20, 0x02, 0x00, 0x01, 0x6e };
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                GetSeetings();
                return IsCorrectAnswer(cmd, rByte);
            }
            return false;
        }

        /// <summary>
        /// The method updates the status of the amplifier pump laser 
        /// </summary>
        public override bool GetPumpStatus()
        {            
            // Pump state, modes, currents and targets all come from the single settings read
            // wrapped here.
            if (GetSeetings()) return true;
            return false;
        }

        private bool GetThresholds()
        {
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x5f, 0x00, 0x32 };
            // The checksum is recomputed here and overwrites the 0x32 already in the array with
            // the same value.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                if (rByte.Length == 0) return false;
                // Ten values are decoded from index 8 of the reply. The first eight are stored as
                // they come; the input loss threshold and the pump high-temperature threshold are
                // in tenths.
                int[] values = ConvertToInt4Bytes(rByte, 8, 47);
                PnSnSettings.MaxPrePumpCurrent = values[0];
                PnSnSettings.MaxPrePumpDAC = values[1];
                PnSnSettings.MaxPrePumpTECCurrent = values[2];
                PnSnSettings.MaxPrePumpTECDAC = values[3];
                PnSnSettings.CurrentThreshold = values[4];
                PnSnSettings.MaxDAC = values[5];
                PnSnSettings.CurrentThreshold2 = values[6];
                PnSnSettings.MaxDAC2 = values[7];
                PnSnSettings.InputPowerLOSThreshold = (float)(values[8] / 10.0);
                PnSnSettings.PumpTempHighThreshold = (float)(values[9] / 10.0);
                return true;
            }
            return false;
        }

        private bool GetSeetings()
        {
            byte[] cmd = { 0x55, 0xaa, 0x00, 0x00, 0x00, 0x6f, 0x2e, 0x00, 0x63 };
            byte[] rByte = null;
            if (SendCommand(cmd, ref rByte))
            {
                // A reply under 32 bytes is rejected before anything is decoded.
                if (rByte.Length < 32) return false;
                int[] values = this.ConvertToInt(rByte, 8, 27);
                // A state value of 0 means the pump is on; any other value marks it off.
                if (values[0] == 0) PnSnSettings.PumpState = true;
                else PnSnSettings.PumpState = false;
                // Only the value 1 means ACC; every other value is treated as APC. The next check
                // applies the same rule to the second pump.
                if (values[1] == 1) PnSnSettings.WorkMode = "ACC";
                else PnSnSettings.WorkMode = "APC";
                if (values[2] == 1) PnSnSettings.WorkMode2 = "ACC";
                else PnSnSettings.WorkMode2 = "APC";
                PnSnSettings.OutPutPumpCurrentACC = values[6];
                PnSnSettings.OutPutPumpCurrentACC2 = values[7];
                // Targets arrive in tenths and pass through calculateCalubrationX, so 235 becomes
                // 23.5 before calibration.
                PnSnSettings.OutPutPowerTarget = calculateCalubrationX(values[8] / 10f);
                PnSnSettings.OutPutPowerTarget2 = calculateCalubrationX(values[9] / 10f);
                
                return true;
            }
            return false;
        }

        /// <summary>
        /// The order matters: SetCalibration is given the serial number, so it must run after
        /// GetSerialNumber. Any failed read stops the sequence and returns false.
        /// </summary>
        public override bool GetDeviceSettings()
        {
            if (!this.GetSerialNumber()) return false;
            if (!this.GetThresholds()) return false;
            this.SetCalibration(EDFA_Type, PnSnSettings.Sn);            
            if (!this.GetSeetings()) return false;

            // "00" remains when the serial number is not listed and the part number has 7
            // characters or fewer. It matches no case below, so the default limits apply and Pn
            // becomes "EDFA-00dBm".
            string modelPower = "00";

            // A listed serial number sets only the local string used to pick limits.
            // PnSnSettings.ModelPower is left as it was, and that value decides whether the
            // setters address a second pump.
            if (this.SnSpecialPower.ContainsKey(PnSnSettings.Sn))
            {
                modelPower = this.SnSpecialPower[PnSnSettings.Sn];
            }
            else
            {
                if (PnSnSettings.DevicePn.Length > 7)
                {

                    // Characters 6 and 7 of the part number form the model power, so a part number
                    // whose seventh and eighth characters are "3" and "7" gives "37" and
                    // ModelPower 37.
                    modelPower = PnSnSettings.DevicePn.ToCharArray()[6].ToString() + PnSnSettings.DevicePn.ToCharArray()[7].ToString();
                    try
                    {
                        PnSnSettings.ModelPower = Convert.ToInt32(modelPower);
                    }
                    catch
                    {
                        // When those characters are not digits, Convert.ToInt32 throws
                        // FormatException and GetModelPowerByPN supplies the string instead. If
                        // that string is not numeric either, the second conversion throws out of
                        // this method.
                        modelPower = this.GetModelPowerByPN(PnSnSettings.DevicePn);
                        PnSnSettings.ModelPower = Convert.ToInt32(modelPower);
                    }
                    
                }
            }
            

            // Built-in limits are applied only while XmlLimitsFlag is false; otherwise the limits
            // already held are kept.
            if (!PnSnSettings.XmlLimitsFlag)
            {
                switch (modelPower)
                {
                    // Only "23" and "26" set UseMwPowerUnits to false, and these two leave Pn
                    // unchanged. The other cases leave the unit flag as it was.
                    case "23":
                        PnSnSettings.MinCurrentLimit = 100;
                        PnSnSettings.MaxCurrentLimit = 6000;
                        PnSnSettings.MinPowerLimit = 0;
                        PnSnSettings.MaxPowerLimit = 24;
                        PnSnSettings.UseMwPowerUnits = false;
                        break;
                    case "26":
                        PnSnSettings.MinCurrentLimit = 2000;
                        PnSnSettings.MaxCurrentLimit = 6000;
                        PnSnSettings.MinPowerLimit = 15;
                        PnSnSettings.MaxPowerLimit = 27;
                        PnSnSettings.UseMwPowerUnits = false;
                        break;
                    case "27":
                        PnSnSettings.MinCurrentLimit = 500;
                        PnSnSettings.MaxCurrentLimit = 4700;
                        PnSnSettings.MinPowerLimit = 13f;
                        PnSnSettings.MaxPowerLimit = 28;
                        break;
                    case "30":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 17;
                        PnSnSettings.MaxPowerLimit = 31;
                        PnSnSettings.Pn = "EYDFA-30dBm";
                        break;
                    case "33":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 20;
                        PnSnSettings.MaxPowerLimit = 34;
                        PnSnSettings.Pn = "EDFA-33dBm";
                        break;
                    case "37":
                        PnSnSettings.MinCurrentLimit = 1500;
                        PnSnSettings.MaxCurrentLimit = 9000;
                        PnSnSettings.MinPowerLimit = 23;
                        PnSnSettings.MaxPowerLimit = 38;
                        PnSnSettings.Pn = "EDFA-37dBm";
                        break;
                    case "40":
                        PnSnSettings.MinCurrentLimit = 1000;
                        PnSnSettings.MaxCurrentLimit = 9500;
                        PnSnSettings.MinPowerLimit = 27f;
                        PnSnSettings.MaxPowerLimit = 41;
                        PnSnSettings.Pn = "EDFA-40dBm";
                        break;
                    // Any other two-digit power gets wide limits and a Pn built from its digits,
                    // such as "EDFA-50dBm" for "50".
                    default:
                        PnSnSettings.MinCurrentLimit = 100;
                        PnSnSettings.MaxCurrentLimit = 18500;
                        PnSnSettings.MinPowerLimit = 1;
                        PnSnSettings.MaxPowerLimit = 50;
                        PnSnSettings.Pn = "EDFA-" + modelPower + "dBm";
                        break;

                }
            }

            return true;
        }

        /// <summary>
        /// The method tests the correctness of the received response from the EDFA as the response to the transmitted command, including calculating the control sum.
        /// </summary>
        /// <param name="_cmd">The command bytes sent to EDFA</param>
        /// <param name="_answer">The response bytes received from EDFA</param>
        /// <returns> Returns True if the control sums are equal</returns>
        private bool IsCorrectAnswer(byte[] _cmd, byte[] _answer)
        {
            // Both sums run from index 2 up to the last byte. A reply therefore passes when those
            // bytes sum to the same value modulo 256 as the command's, which an echo of the
            // command does, and the lengths need not match.
            byte cmdByteID = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);
            byte resByteID = CalculateCheckSum(_answer, 2, _answer.Length - 1);
            return (cmdByteID == resByteID);
        }

        /// <summary>
        /// The method converts the response from EDFA to a string
        /// </summary>
        /// <param name="ans">The response byte[] to convert</param>
        /// <param name="startByte">position of the first byte to convert</param>
        /// <param name="byteCount">number of bytes in the resulting string</param>
        /// <returns> Returns a string</returns>
        public string ReadToASCII(byte[] ans, int startByte, int byteCount)
        {
            // A null reply yields the text "Error" instead of throwing, and bytes above 0x7F
            // decode as '?'.
            ASCIIEncoding ascii = new ASCIIEncoding();
            if (ans != null)
                return (ascii.GetString(ans, startByte, byteCount));
            else return ("Error");
        }

        private string CaluclateAlarm(byte alarm, ref int _alarmCodeReturn)
        {
            byte m_ModuleOutputLOS = 0x01;
            byte m_ModuleInputLOS = 0x02;
            byte m_ModuleTemperature = 0x04;
            byte m_PumpCurrent = 0x08;
            byte m_PumpTemperature = 0x10;
            byte m_TECCurrent = 0x20;
            byte m_PumpONOFF = 0x40;
            byte m_NoError = 0x70;

            // The no-alarm mask needs all three bits 0x10, 0x20 and 0x40 set, and it takes
            // priority over every other bit: 0x71 reads as "No Alarms", while 0x31 reads as
            // "Output LOS". After that the checks run in a fixed order and only the first match is
            // reported.
            if ((alarm & m_NoError) == m_NoError)
            {
                _alarmCodeReturn = 0;
                return ("No Alarms");
            }
            else if ((alarm & m_ModuleOutputLOS) == m_ModuleOutputLOS)
                return ("Output LOS");
            else if ((alarm & m_ModuleInputLOS) == m_ModuleInputLOS)
                return ("Input LOS");
            else if ((alarm & m_ModuleTemperature) == m_ModuleTemperature)
                return ("Device temperature");
            else if ((alarm & m_PumpCurrent) == m_PumpCurrent)
                return ("Pump current");
            else if ((alarm & m_PumpTemperature) != m_PumpTemperature)
                return ("Pump temperature");
            else if ((alarm & m_TECCurrent) != m_TECCurrent)
                return ("TEC current");
            else if ((alarm & m_PumpONOFF) != m_PumpONOFF)
                return ("Pump ON/OFF");
            else
                return ("Error getting alarm status");
        }

        /// <summary>
        /// Estimates an output value from the stored settings. It returns -99 when the pump is off
        /// or the mode is neither APC nor ACC.
        /// </summary>
        private float CalcialteOutput()
        {
            float value = -99;
            if (PnSnSettings.PumpState)
            {
                if (PnSnSettings.WorkMode == "APC")
                {

                    // In APC the target maps linearly: a target of 20 gives 0.8276 * 20 + 6.7634 =
                    // 23.3154, rounded to 23.32.
                    value = (float)0.8276 * PnSnSettings.OutPutPowerTarget + (float)6.7634; 
                    return (float)Math.Round(value, 2);

                } 
                else
                {
                    if (PnSnSettings.WorkMode == "ACC")
                    {
                        double x = PnSnSettings.OutPutPumpCurrentACC;

                        // In ACC the value is a fourth-degree polynomial in the pump current. A
                        // current of 1000 gives -12.1947 + 0.2834 - 2.5057 + 10.8934 + 18.1444,
                        // which rounds to 14.62.
                        value = (float)Math.Round(-0.0000000000000121947 * Math.Pow(x, 4) +
                                                  0.0000000002834231 * Math.Pow(x, 3) -
                                                  0.0000025056747800 * Math.Pow(x, 2) +
                                                  0.0108933518 * x +
                                                  18.14439166, 2);
                    }
                }
            }

            return value;
        }


        private float CalcialDesiredTotalPower(float target)
        {
            float value;
            value = (target - (float)6.7634) / (float)0.8276;
            return target;
        }

    }
}
