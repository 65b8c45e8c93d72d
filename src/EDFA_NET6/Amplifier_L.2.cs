/*
 * Drives a second amplifier model over a serial line using framed commands. Each frame starts with
 * 0x55 0xAA, then four fixed bytes, a command code at index 6, and a count at index 7 that is 0x02
 * when two value bytes follow and 0x00 when none do; a checksum byte closes the frame. Every
 * method fills that last byte with CalculateCheckSum over index 2 up to the checksum and sends the
 * frame through the inherited SendCommand. Writes then check the reply with IsCorrectAnswer, while
 * reads decode it into PnSnSettings or a DeviceStatus. Written values are scaled to integer
 * hundredths or tenths and sent high byte first, and GetDeviceSettings chains the private readers
 * before choosing limits by the type string given to the constructor.
 */
using System;
using System.IO.Ports;
using System.Text;
using EDFA_LP;

namespace EDFA_NET6
{
    internal class Amplifier_L : BaseAmplifier
    {
        private Parity ParutyParam;
        /// <summary>
        /// Set once by the constructor; GetDeviceSettings compares it with "EDFA-N" to choose which
        /// limit set to apply.
        /// </summary>
        private string EdfaType;
        private int BaudRateParam = 9600;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;
        public Amplifier_L(string type)
        {
            EdfaType = type; // определяет какой тип Edfa
        }
        public override bool Connect()
        {
            // When no port name is set, no new port is built and the existing EdfaSerialPort is
            // opened again.
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;

            }

            try
            {
                EdfaSerialPort.Open();
                // TempCurrent is reset only after Open succeeds.
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }
            return EdfaSerialPort.IsOpen;
        }
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte sumBytes = 0;
            for (int i = begin; i < end; i++)
            {
                sumBytes += cmd[i];
            }
            // The expression is the two's-complement negation of the sum, so the covered bytes
            // plus the checksum add to 0 modulo 256. For the serial request, 0x01 + 0x02 + 0x03 +
            // 0x04 + 0x0A = 0x14 gives 0xEC, and a zero sum gives 256, which the cast turns into
            // 0.
            return (byte)(0xFF - sumBytes + 0x01); // конвертация в байт
        }
        public override bool LockSettings()// Проверка подключения, при плохом контакте.
        {
            // Nothing is sent. The result is true only while the port is connected and the serial
            // number read earlier by GetSerialNumber is not empty.
            if (IsConnected && PnSnSettings.Sn != "")
            {
                return true;
            }
            return false;
        }
        public override bool GetSerialNumber()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x0A, 0x00, 0x00 };
            // The checksum covers index 2 up to the placeholder, so the 0x55 0xAA header is
            // outside it.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length < 24)
                    return false;
                // The SN is 16 ASCII bytes starting at offset 8, so replies shorter than 24 bytes
                // are refused above.
                PnSnSettings.Sn = ReadToASCII(cmdAnswer, 8, 16);
                // The part number is not taken from the reply; this class always reports the same
                // fixed text.
                PnSnSettings.Pn = "EYDFA-20dBm";
                return true;
            }
            return false;
        }
        public override bool GetDeviceStatus(out DeviceStatus status)
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x0C, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            status = new();

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length < 27) return false;
                // The reply span from byte 8 up to 27 is converted to integers, of which indices 0
                // through 9 are used below.
                int[] intParams = ConvertToInt(cmdAnswer, 8, 27);

                // Powers, gain and voltage arrive in hundredths, while currents and temperatures
                // arrive in tenths, so a raw input power of -300 becomes -3.00.
                status.InputPower = intParams[4]/100.0f;

                // Any raw value below -5900, that is below -59.00 after scaling, is shown as 0,
                // and the pump power at index 3 gets the same treatment below.
                if (intParams[5] < -5900) //99 при отуствии сигнала
                    status.OutputPower = 0;                
                else status.OutputPower = intParams[5] / 100.0f;

                status.PumpCurrent = intParams[0] / 10.0f;

                // A negative TEC current reading is clamped to 0.
                if (intParams[2] < 0)
                    status.PumpTECCurrent = 0;

                else status.PumpTECCurrent = intParams[2] / 10.0f;

                status.PumpTemperature = intParams[1] / 10.0f;
                status.CoreTemperature = intParams[7] / 10.0f;

                if (intParams[3] < -5900)
                    status.PumpPower = 0;
                else
                    status.PumpPower = intParams[3] / 100.0f;

                status.PowerVoltage = intParams[8] / 100.0f;

                // WorkMode holds whatever GetWorkMode last stored, so the gain source follows that
                // earlier read. Outside AGC the gain is output minus input rounded to two places,
                // for example 17.50 - (-3.00) = 20.5.
                if (PnSnSettings.WorkMode == "AGC")
                    status.GAIN = intParams[6] / 100.0f;
                else
                    status.GAIN = MathF.Round(status.OutputPower- status.InputPower, 2);
                // The raw alarm code is kept as well as being translated to text.
                status.SytemAlarm = intParams[9];

                status.SytemAlarmMsg = CalculateAlarm(status.SytemAlarm);
                
                return true;
            }
            return false;
        }
        private string CalculateAlarm(int alarm)
        {
            // Only single alarm codes are matched, so a value with two bits set, such as 3, falls
            // to the default text.
            switch (alarm)
            {
                case 0 :
                    return "No Alarms";
                case 1:
                    return "Input Power Low";
                case 2:
                    return "Output Power Low";
                case 4:
                    return "Module Temperature";
                case 8:
                    return "Pump current High";
                case 16:
                    return "Pump Temperature";
                default:
                    return "Get Alarm Failure";
            }
        }
        public override bool SetDeviceWorkMode(string mode)
        {
            byte workmode;
            // An unknown mode returns false without sending anything.
            switch (mode)
            {
                case "APC":
                    workmode = 0x02;
                    break;
                case "ACC":
                    workmode = 0x00;
                    break;
                case "AGC":
                    workmode = 0x03;
                    break;
                default:
                    return false;
            }

            // The mode code is the second of the two value bytes, and the first is always 0x00.
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x42, 0x02, 0x00, workmode, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;
            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            // The power is rounded to hundredths with Math.Round on a double, which sends
            // midpoints to even, and is sent high byte first. For example, 17.5 gives 1750
            // (0x06D6), sent as 0x06 0xD6, and the checksum comes out as 0xD3.
            byte[] intInByte = BitConverter.GetBytes((uint)Math.Round(powervalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x45, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            // The current goes in tenths, truncated by the cast, so 500 gives 5000 (0x1388), sent
            // as 0x13 0x88.
            byte[] intInByte = BitConverter.GetBytes((uint)(currentvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x79, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetPumpON()
        {
            // The value byte 0x00 switches the pump on and 0x01 in SetPumpOFF switches it off,
            // matching GetPumpStatus, which reads 0x00 at index 9 as on.
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x1A, 0x02, 0x00, 0x00, 0x00 }; // H только 14
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetPumpOFF()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x1A, 0x02, 0x00, 0x01, 0x00 }; // H только 15
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetGain(float gainvalue)
        {
            // The gain goes in hundredths and is truncated by the cast, not rounded as in
            // SetOutPutPowerTarget.
            byte[] intInByte = BitConverter.GetBytes((uint)(gainvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x48, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetInputPowerLosThreshold(float thresholdvalue) // AGC
        {
            // A signed cast lets negative thresholds through: -30.00 becomes -3000, whose low two
            // bytes 0xF4 0x48 are sent high byte first.
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x52, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetOutputPowerLosThreshold(float thresholdvalue) // AGC
        {
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 100));
            // Uses the same hundredths scaling and signed cast as the input threshold, with only
            // the command code changed.
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x54, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetNoOpticalPowerThreshold(float thresholdvalue)
        {
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 100));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x56, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                // Unlike the other setters, any non-empty reply counts as success, and
                // IsCorrectAnswer is not applied.
                if (cmdAnswer.Length == 0)
                    return false;
                return true;
            }
            return false;
        }
        public override bool SetModuleTempLowThreshold(float thresholdvalue)
        {
            // Temperature thresholds use tenths, so 70.5 becomes 705 (0x02C1), sent as 0x02 0xC1;
            // the three setters below follow the same pattern.
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x58, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetModuleTempHighThreshold(float thresholdvalue)
        {
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5A, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetPumpTempLowThreshold(float thresholdvalue)
        {
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5C, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetPumpTempHighThreshold(float thresholdvalue)
        {
            byte[] intInByte = BitConverter.GetBytes((int)(thresholdvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5E, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool SetPumpCurrentThreshold(float currentvalue)
        {
            // The pump current threshold uses tenths and an unsigned cast, like SetACCPumpCurrent.
            byte[] intInByte = BitConverter.GetBytes((uint)(currentvalue * 10));
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x50, 0x02, intInByte[1], intInByte[0], 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmd, cmdAnswer);
        }
        public override bool GetPumpStatus() // Видно состояние лазера
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x1B, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;
                // The state byte sits at index 9, the second value byte: 0x00 means on and any
                // other value means off.
                if (cmdAnswer[9] == 0x00)
                    PnSnSettings.PumpState = true;
                else
                    PnSnSettings.PumpState = false;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Each private reader sends a code with a zero count and no value bytes. For most settings
        /// the read code is one below the write code, here 0x47 against 0x48 in SetGain, and the
        /// first value from byte 8 is scaled back by the factor the setter used.
        /// </summary>
        private bool GetGain()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x47, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.Gain = ConvertToInt(cmdAnswer, 8, 9)[0] / 100.0f; ;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Here the read code 0x5F does not sit one below the write code, which is 0x50 in
        /// SetPumpCurrentThreshold.
        /// </summary>
        private bool GetPumpCurrentThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5F, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.CurrentThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 10.0f; ;
                return true;
            }
            return false;
        }
        private bool GetInputPowerLosThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x51, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                // Scaled from hundredths, matching the factor used by SetInputPowerLosThreshold.
                PnSnSettings.InputPowerLOSThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 100.0f; ;
                return true;
            }
            return false;
        }
        private bool GetOutputPowerLosThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x53, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.OutputPowerLOSThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 100.0f;
                return true;
            }
            return false;
        }
        private bool GetNoOpticalPowerThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x55, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.NoOpticalPowerThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 100.0f;;
                return true;
            }
            return false;
        }
        private bool GetModuleTempLowThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x57, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                // Temperature thresholds are read back in tenths, as the matching setters write
                // them.
                PnSnSettings.ModuleTempLowThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 10.0f;;
                return true;
            }
            return false;
        }
        private bool GetModuleTempHighThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x59, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.ModuleTempHighThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 10.0f;
                return true;
            }
            return false;
        }
        private bool GetPumpTempLowThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5B, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.PumpTempLowThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 10.0f;
                return true;
            }
            return false;
        }
        private bool GetPumpTempHighThreshold()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5D, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                PnSnSettings.PumpTempHighThreshold = ConvertToInt(cmdAnswer, 8, 9)[0] / 10.0f;
                return true;
            }
            return false;
        }
        private bool GetWorkMode()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x41, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;
                //mode: 0x00-ACC, 0x02-APC, 0x03-AGC
                switch (cmdAnswer[9])
                {
                    case 0x02:
                        PnSnSettings.WorkMode = "APC";
                        break;
                    case 0x00:
                        PnSnSettings.WorkMode = "ACC";
                        break;
                    case 0x03:
                        PnSnSettings.WorkMode = "AGC";
                        break;
                }
                return true;
            }
            return false;
        }
        private bool GetOutPutPowerTarget()
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x44, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;

                // Scaled from hundredths, matching SetOutPutPowerTarget, which writes with code
                // 0x45.
                PnSnSettings.OutPutPowerTarget = ConvertToInt(cmdAnswer, 8, 9)[0] / 100.0f; ;
                return true;
            }
            return false;
        }
        private bool GetACCPumpCurrent() // соответствует CurrentThreshold
        {
            byte[] cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0xA7, 0x00, 0x00 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 2, cmd.Length - 1);

            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                // The value is decoded unsigned with ConvertToUint and scaled from tenths; its
                // setter SetACCPumpCurrent writes with code 0x79.
                PnSnSettings.OutPutPumpCurrentACC = ConvertToUint(cmdAnswer, 8, 9)[0] / 10.0f;
                return true;
            }
            return false;
        }
        public override bool GetDeviceSettings()
        {   // Вызывать после Getstatus

            // The readers run in a fixed order and the first failure stops the chain, leaving
            // values stored by earlier readers in PnSnSettings.
            if (!GetPumpStatus())            
                return false;
            if (!GetWorkMode())
                return false;
            if (!GetOutPutPowerTarget())
                return false;
            if (!GetGain())
                return false;
            if (!GetPumpCurrentThreshold())
                return false;
            if (!GetInputPowerLosThreshold())
                return false;
            if (!GetOutputPowerLosThreshold())
                return false;
            if (!GetNoOpticalPowerThreshold())
                return false;
            if (!GetModuleTempLowThreshold())
                return false;
            if (!GetModuleTempHighThreshold())
                return false;
            if (!GetPumpTempLowThreshold())
                return false;
            if (!GetPumpTempHighThreshold())
                return false;
            if (!GetACCPumpCurrent())
                return false;

            // Limits are set only after every read has succeeded, and the type string from the
            // constructor picks between the two sets.
            if (EdfaType == "EDFA-N")
            {
                PnSnSettings.MinCurrentLimit = 0;
                PnSnSettings.MaxCurrentLimit = 1200;

                PnSnSettings.MinPowerLimit = 0;
                PnSnSettings.MaxPowerLimit = 20.5f;

                PnSnSettings.MinGain = 0;
                PnSnSettings.MaxGain = 33;
            }
            else
            {
                PnSnSettings.MinCurrentLimit = 100;
                PnSnSettings.MaxCurrentLimit = 850;

                PnSnSettings.MinPowerLimit = 3;
                PnSnSettings.MaxPowerLimit = 20.0f;

                PnSnSettings.MinGain = 0;
                PnSnSettings.MaxGain = 33;
            }
            return true;
        }
        private bool IsCorrectAnswer(byte[] _cmd, byte[] _answer)
        {
            // Both checksums cover index 2 up to the last-but-one byte of each frame, so any reply
            // whose span sums to the same value as the command's passes, an echo of the command
            // included. An empty reply yields 0, because its loop does not run.
            var _cmdCheckSum = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);
            var _answerCheckSum = CalculateCheckSum(_answer, 2, _answer.Length - 1);
            return _cmdCheckSum == _answerCheckSum;
        }
        public string ReadToASCII(byte[] ans, int startByte, int byteCount)
        {
            ASCIIEncoding asciiCoding = new ASCIIEncoding();
            // A null reply gives the text "Error" instead of throwing; otherwise the range is
            // decoded as ASCII.
            if (ans != null) return asciiCoding.GetString(ans, startByte, byteCount);
            return "Error";
        }
    }
}
