/*
 * Drives one amplifier model over a serial line. Connect opens the port. Each operation then puts
 * the fixed StartAdress prefix in front of a short command body, passes it to the inherited
 * SendCommand, and decodes the reply into PnSnSettings or a DeviceStatus. Every command body ends
 * in an additive checksum of the bytes before it: the setters compute it with CalculateCheckSum,
 * and the other commands carry it as a literal. Writes that expect an acknowledgement pass the
 * reply to IsCorrectAnswer, while the pump on/off commands succeed on the send alone.
 * GetSerialNumber derives the power and current limits from the part number, and GetPumpStatus
 * reuses GetDeviceStatus instead of sending a command of its own.
 */
using EDFA_LP;
using System;
using System.IO.Ports;
using System.Linq;
using System.Text;

namespace EDFA_NET6
{
    internal class Amplifier_H : BaseAmplifier
    {
        /// <summary>
        /// Never assigned in this class, so the port opens with the enum's default value,
        /// Parity.None.
        /// </summary>
        private Parity ParutyParam;
        private int BaudRateParam = 115200;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        /// <summary>
        /// SerialPort timeouts are in milliseconds, so a silent device makes a read or write give
        /// up after 0.3 s.
        /// </summary>
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;
        /// <summary>
        /// This prefix goes in front of every command body before sending, and it lies outside the
        /// span that each body's checksum covers.
        /// </summary>
        private readonly byte[] StartAdress = { 0x57, 0x53, 0x45, 0x59, 0x41 };

        public override bool Connect()
        {
            // Each call builds a new port object from the fields above and the inherited port
            // name, replacing any earlier one.
            EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
            EdfaSerialPort.WriteTimeout = WriteTimeoutParam;

            try
            {
                EdfaSerialPort.Open();
            }
            catch (Exception)
            {
                // An exception from Open is swallowed, so the caller sees only a false result from
                // IsOpen.
                return EdfaSerialPort.IsOpen;
            }
            // Both buffers are cleared right after opening, so stale bytes are not taken as the
            // reply to the first command.
            EdfaSerialPort.DiscardInBuffer();
            EdfaSerialPort.DiscardOutBuffer();
            return EdfaSerialPort.IsOpen;

        }
        public override bool GetSerialNumber()
        {
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            // The last byte is the sum of the five before it, here 0x04 + 0x01 = 0x05, the same
            // rule CalculateCheckSum applies for the setters.
            byte[] cmdGetSerial = { 0x04, 0x01, 0x00, 0x00, 0x00, 0x05 };
            cmd = StartAdress.Concat(cmdGetSerial).ToArray();

            // This default stays in place when the command fails, the reply is short or the PN
            // holds no two adjacent digits, because those paths return before the limit is
            // overwritten.
            PnSnSettings.MaxPowerLimit = 33.2f;


            ASCIIEncoding asciiCoding = new ASCIIEncoding();

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length < 27)
                    return false;
                // Fixed offsets: the SN is 8 bytes starting at 19 and the PN is 11 bytes starting
                // at 7, so a reply shorter than 27 bytes is refused above.
                PnSnSettings.Sn = asciiCoding.GetString(cmdAnswer, 19, 8);
                PnSnSettings.Pn = asciiCoding.GetString(cmdAnswer, 7, 11);
                // Each adjacent digit pair found overwrites the previous one, so the last pair
                // wins; a PN holding 20 and later 37 yields 37.
                char[] chars = PnSnSettings.Pn.ToArray();
                char[] subChar = new char[2];
                for (int i = 0; i < chars.Length - 1; i++)
                {
                    if (char.IsDigit(chars[i]) && char.IsDigit(chars[i+1]))
                    {
                        subChar[0] = chars[i];
                        subChar[1] = chars[i+1];
                    }
                }

                string subString = string.Concat(subChar);

                // The two characters are parsed as a number, so '3' and '7' give 37, which exceeds
                // 34 and selects the 37.5 limit together with the fixed PN text.
                if (!Single.TryParse(subChar, out float pnPower))
                    return false;
                if(pnPower > 34)
                {
                    PnSnSettings.MaxPowerLimit = 37.5f;
                    PnSnSettings.Pn = "EYDFA-37dBm";
                }
                else
                {
                    PnSnSettings.MaxPowerLimit = 33.5f;
                }
                
                // The power minimum and both current limits are fixed for this model, whatever the
                // part number says.
                PnSnSettings.MinPowerLimit = 20.0f;
                
                PnSnSettings.MinCurrentLimit = 1700;
                PnSnSettings.MaxCurrentLimit = 8500;
                
                return true;
            }
            return false;
        }
        public override bool GetDeviceStatus(out DeviceStatus status)
        {   
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            byte[] cmdGetSerial = { 0x04, 0x00, 0x00, 0x00, 0x00, 0x04 };
            cmd = StartAdress.Concat(cmdGetSerial).ToArray();
            
            // status is created before the send, so callers get an empty object rather than null
            // on every false return.
            status = new();
            int[] intParams = new int[8];

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length < 23) return false;

                int parArr = 0;
                // Reads eight 16-bit signed values, two bytes each, from offsets 7 through 22 in
                // the host's byte order (low byte first on little-endian machines). ToInt16 reads
                // only the first two bytes of tmp, so the padding bytes are ignored.
                for(int i = 7; i < 23; i += 2)
                {
                    byte[] tmp = { cmdAnswer[i], cmdAnswer[i + 1], 0x00, 0x00 };
                    intParams[parArr]  = BitConverter.ToInt16(tmp, 0);
                    parArr++;                    
                }

                // Powers and temperatures arrive in tenths, so raw bytes 0x5A 0x00 give 90 and
                // thus 9.0.
                status.InputPower = intParams[0] / 10.0f;

                // Raw values below -90, that is below -9.0 after scaling, are reported as zero
                // here, for the second pump current and for the preamplifier power.
                if(intParams[1] < -90)
                    status.OutputPower = 0;
                else
                    status.OutputPower = intParams[1] / 10.0f;
                
                status.PumpCurrent = intParams[2];
                status.PumpTECCurrent = intParams[3];
                status.PumpTemperature = intParams[4]/10.0f;

                if (intParams[5] < -90)
                    status.Pump2Current = 0;
                else
                    status.Pump2Current = intParams[5];  
                
                status.CoreTemperature = intParams[6]/10.0f;

                if (intParams[7] < -90)
                    status.OutputPower980Preamplifier = 0;
                else
                   status.OutputPower980Preamplifier = intParams[7]/10.0f;
                return true;
            }
            return false;
        }
        public override bool GetDeviceSettings()
        {
            // These four settings are zeroed first, so a failed exchange leaves zeros instead of
            // the previous reading.
            PnSnSettings.OutPutPumpCurrentACC = 0.0f;
            PnSnSettings.OutPutPowerTarget = 0.0f;
            PnSnSettings.SubDmb = 0.0f;
            PnSnSettings.PowerThresholPumpModeSetting = 0.0f;
            
            byte[] cmd = null;
            byte[] cmdGetSeting = { 0x04, 0x08, 0x00, 0x00, 0x00, 0x0C };
            cmd = StartAdress.Concat(cmdGetSeting).ToArray();

            int[] intSetParams = new int[8];
            byte[] cmdAnswer = null;

            if (SendCommand(cmd, ref cmdAnswer))
            {
                if (cmdAnswer.Length == 0)
                    return false;
                int parArr = 0;
                // Six 16-bit values at offsets 7 to 18 are decoded the same way as in
                // GetDeviceStatus.
                for (int i = 7; i < 18; i += 2) // Конвертация.
                {
                    byte[] tmp = { cmdAnswer[i], cmdAnswer[i + 1] };
                    intSetParams[parArr] = BitConverter.ToInt16(tmp, 0);
                    parArr++;
                }

                // Only 0 and 1 map to a mode, so any other value leaves WorkMode as it was.
                if (intSetParams[0] == 0)
                {
                    PnSnSettings.WorkMode = "APC";
                }

                if (intSetParams[0] == 1)
                {
                    PnSnSettings.WorkMode = "ACC";
                }

                // Power values are in tenths, while the ACC pump current is taken unscaled.
                PnSnSettings.PowerThresholPumpModeSetting = intSetParams[1] / 10.0f;
                PnSnSettings.OutPutPowerTarget = intSetParams[2] / 10.0f; 
                PnSnSettings.OutPutPumpCurrentACC = intSetParams[3];
                PnSnSettings.SubDmb = intSetParams[5] / 10.0f;

                return true;
            }
            return false;
        }
        public override bool SetDeviceWorkMode(string mode)
        {
            byte[] cmdAnswer = null;
            // The APC and ACC bodies differ only in their fourth byte, and their last bytes, 0x0D
            // and 0x0E, are the matching sums.
            byte[] cmdAPC = { 0x04, 0x09, 0x00, 0x00, 0x00, 0x0D };
            byte[] cmd = null;

            // Any mode other than APC or ACC, or a failed send, ends at the final return false.
            if (mode == "APC")
            {
                cmd = StartAdress.Concat(cmdAPC).ToArray();

                if (SendCommand(cmd, ref cmdAnswer))
                {
                    return IsCorrectAnswer(cmdAnswer);
                }
            }

            byte[] cmdACC = { 0x04, 0x09, 0x00, 0x01, 0x00, 0x0E };
            if (mode == "ACC")
            {
                cmd = StartAdress.Concat(cmdACC).ToArray();

                if (SendCommand(cmd, ref cmdAnswer))
                {
                    return IsCorrectAnswer(cmdAnswer);
                }
            }
            return false;
        }
        public override bool LockSettings()
        {
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            // The last byte of this body is also the byte sum of those before it, wrapped to one
            // byte.
            byte[] cmdLock = {0x06, 0x07, 0x00, 0x57, 0x53, 0x45, 0x45, 0x41 };
            cmd = StartAdress.Concat(cmdLock).ToArray();
            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmdAnswer);
            
        }
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            // The power is sent in tenths, truncated by the cast, as two bytes with the low byte
            // first. For example, 20.5 gives 205, sent as 0xCD 0x00, and the checksum is 0x04 +
            // 0x09 + 0x02 + 0xCD = 0xDC.
            byte[] intInBytes = BitConverter.GetBytes((uint)(powervalue * 10)); // сначала младшие байты
            byte[] cmdPowerSet = { 0x04, 0x09, 0x02, intInBytes[0], intInBytes[1],0};
            cmdPowerSet[cmdPowerSet.Length-1] = CalculateCheckSum(cmdPowerSet, 0, cmdPowerSet.Length - 1);
            cmd = StartAdress.Concat(cmdPowerSet).ToArray();

            return SendCommand(cmd, ref cmdAnswer)&& IsCorrectAnswer(cmdAnswer);
        }
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            // The current is sent as a whole number, truncated, low byte first, so 1700 (0x06A4)
            // is sent as 0xA4 0x06 with checksum 0xBA.
            byte[] intInByte = BitConverter.GetBytes((uint)(currentvalue)); // сначала младшие байты
            byte[] cmdCurrSet = { 0x04, 0x09, 0x03, intInByte[0], intInByte[1], 0 };
            cmdCurrSet[cmdCurrSet.Length - 1] = CalculateCheckSum(cmdCurrSet, 0, cmdCurrSet.Length - 1);
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            cmd = StartAdress.Concat(cmdCurrSet).ToArray();

            return SendCommand(cmd, ref cmdAnswer) && IsCorrectAnswer(cmdAnswer);
        }
        public override bool SetPumpOFF()
        {
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            byte[] cmdPumpOFF = { 0x03, 0x1E, 0x00, 0x46, 0x67 };
            cmd = StartAdress.Concat(cmdPumpOFF).ToArray();
            
            // Success depends only on SendCommand, and the reply content is not inspected.
            return SendCommand(cmd, ref cmdAnswer);
        }
        public override bool SetPumpON()
        {
            byte[] cmdAnswer = null;
            byte[] cmd = null;
            byte[] cmdPumpON = { 0x03, 0x1E, 0x00, 0x4E, 0x6F };
            cmd = StartAdress.Concat(cmdPumpON).ToArray();

            return SendCommand(cmd, ref cmdAnswer);
        }
        /// <summary>
        /// Sums cmd from begin up to but excluding end, and byte arithmetic wraps modulo 256.
        /// </summary>
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte sumBytes = 0;
            for (int i = begin; i < end; i++)
            {
                sumBytes += cmd[i];
            }
            return sumBytes;
        }
        public override bool GetPumpStatus()
        {   
            DeviceStatus status;
            status = new DeviceStatus();

            if (GetDeviceStatus(out status))
            {
                // The pump state is inferred from the preamplifier output power, with values above
                // 0.1 counting as on. Both branches return true, so only a failed status read
                // gives false.
                if(status.OutputPower980Preamplifier > 0.1f)
                {
                    PnSnSettings.PumpState = true;
                    return true;
                }
                else
                {
                    PnSnSettings.PumpState = false;
                    return true;
                }
            }
            return false;
        }
        private bool IsCorrectAnswer(byte[] _answer)
        {   
            // Replies shorter than two bytes are refused before indexing; otherwise only the first
            // two bytes are compared with the fixed pair.
            if (_answer.Length < 2) return false;
            if (_answer[0] == 0x4F && _answer[1] == 0x4B ) //проверка на правильность команды
            {
                return true;
            }
            return false;
        }
    }
}
