/*
 * Drives the EDFA-PA model. Every operation sends one short frame with a fixed header through the
 * base SendCommand, then checks the reply's length, its echoed bytes or its exact content.
 * Two-byte values travel big-endian, and power is carried as tenths of a milliwatt, converted to
 * and from dBm. Frames end in a byte-sum checksum that is either computed or already written in.
 * GetDeviceStatus chains into GetLaserTemp, and GetDeviceSettings runs five queries in order
 * before writing a fixed Pn and fixed limits into the shared PnSnSettings; Connect must have
 * opened the port before any command runs.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using EDFA_LP;

namespace EDFA_NET6
{
    internal class Amplifier_PA : EDFA_LP.BaseAmplifier
    {

       

        /// <summary>
        /// Connect uses these fields. ParutyParam is never assigned, so it keeps the enum default
        /// Parity.None, which gives 9600 baud, 8 data bits, no parity, one stop bit and 500 ms
        /// timeouts.
        /// </summary>
        private int BaudRateParam = 9600;

        private Parity ParutyParam;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        private int ReadTimeoutParam = 500;
        private int WriteTimeoutParam = 500;

        private string EDFA_Type;

        public Amplifier_PA(string type) : base()
        {
            EDFA_Type = type;
        }

        public Amplifier_PA():base()
        {
        }

        /// <summary>
        /// A new port is built only when a name has been set, and TempCurrent is reset to 0 once
        /// Open succeeds. Open failures are caught and reported as false through IsOpen.
        /// </summary>
        public override bool Connect()
        {
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam,
                BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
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
        /// Adds the bytes from begin up to but not including end, wrapping modulo 256; for example,
        /// 0xEF + 0xEF + 0x02 + 0x0B = 0x1EB gives 0xEB, the final byte of the temperature query.
        /// </summary>
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte checksum = 0;
            for (int i = begin; i < end; i++)
            {
                checksum += cmd[i];
            }

            return checksum;
        }

        /// <summary>
        /// Always succeeds without contacting the device, and GetDeviceSettings later sets Sn to an
        /// empty string.
        /// </summary>
        public override bool GetSerialNumber()
        {
            return true;
        }

        

        /// <summary>
        /// Needs at least nine reply bytes; bytes 4 and 5 form a big-endian value in hundredths, so
        /// 0x09, 0xC4 = 2500 gives 25.00.
        /// </summary>
        private bool GetLaserTemp(ref EDFA_LP.DeviceStatus status)
        {
            byte[] getLaserTemp = { 0xEF, 0xEF, 0x02, 0x0B, 0xEB };
            byte[] resp = null;

            if (SendCommand(getLaserTemp, ref resp))
            {
                if (resp.Length < 9) { return false; }

                status.CoreTemperature = ((resp[4] * 256 + resp[5]) / 100.0f);

                return true;
            }
            return false;
        }

        /// <summary>
        /// status is always a new object, even when the exchange fails. Success needs a reply of at
        /// least 12 bytes and then a successful GetLaserTemp.
        /// </summary>
        public override bool GetDeviceStatus(out DeviceStatus status)
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x00, 0xE0 };
            byte[] resp = null;

            status = new DeviceStatus();

            if (SendCommand(cmd, ref resp))
            {
                // Bytes 10 and 11 hold output power in tenths of a milliwatt, which is converted
                // to dBm and rounded to one decimal: 0x00, 0x64 = 100 gives 10.0 mW and 10.0 dBm,
                // while a zero reading gives negative infinity.
                if (resp.Length < 12) { return false; }

                // Вычисление дБм от мвт!!! Строка дальше
                status.OutputPower = (float)Math.Round(Convert_mW_To_dBm((resp[10] * 256 + resp[11]) / 10.0f), 1);
                // Pump current is the raw big-endian value of bytes 4 and 5, with no scaling.
                status.PumpCurrent = Convert.ToUInt16(resp[4] * 256 + resp[5]);
                return GetLaserTemp(ref status);
            }
            return false;
        }

        /// <summary>
        /// Only "APC" (code 0) and "ACC" (code 1) are accepted; any other string returns false
        /// before anything is sent.
        /// </summary>
        public override bool SetDeviceWorkMode(string mode)
        {
            byte code;

            switch (mode)
            {
                case "APC":
                    code = 0x00;
                    break;
                case "ACC":
                    code = 0x01;
                    break;
                default:
                    return false;
            }



            byte[] cmd = { 0xEF, 0xEF, 0x03, 0x06, code, 0 };
            // The last byte becomes the byte sum of every byte before it.
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 0, cmd.Length - 1);
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                // The reply must be exactly six bytes long and echo the mode code at index 4, the
                // same byte that GetWorkingMode reads.
                if ((resp.Length != 6) || (resp[4] != code))
                {
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        public override bool SetOutPutPowerTarget(float powervalue)
        {
            // Converts dBm to tenths of a milliwatt and truncates: 13 dBm is 19.95 mW, so the
            // value is 199 = 0x00C7, sent high byte first as 0x00, 0xC7. Only the low two bytes
            // are used.
            byte[] power = BitConverter.GetBytes((uint)(Convert_dBm_To_mW(powervalue) * 10f));


            byte[] cmd_pow = { 0xEF, 0xEF, 0x04, 0x04, power[1], power[0], 0 };


            cmd_pow[cmd_pow.Length - 1] = CalculateCheckSum(cmd_pow, 0, cmd_pow.Length - 1);

            byte[] resp = null;

            if (SendCommand(cmd_pow, ref resp))
            {
                if (resp.Length < 6) { return false; }

                // The device must echo both value bytes at indices 4 and 5; otherwise the target
                // counts as not set.
                if ((resp[4] != power[1]) || (resp[5] != power[0])) { return false; }
            }
            else
            {
                return false;
            }

            return true;
        }

        public override bool SetACCPumpCurrent(float currentvalue)
        {
            // The uint cast drops the fraction, so 300.7 becomes 300 and is sent as 0x01, 0x2C.
            byte[] current = BitConverter.GetBytes((uint)currentvalue);

            byte[] cmd = { 0xEF, 0xEF, 0x04, 0x0C, current[1], current[0], 0 };
            cmd[cmd.Length - 1] = CalculateCheckSum(cmd, 0, cmd.Length - 1);

            byte[] resp = null;
            if (SendCommand(cmd, ref resp))
            {
                if (resp.Length < 6) { return false; }
                if ((resp[4] != current[1]) || (resp[5] != current[0])) { return false; }
            }
            else
            {
                return false;
            }

            return true;

        }

        public override bool SetPumpON()
        {
            // The frame is fixed and its last byte already equals the checksum. Success requires
            // the reply to match the expected six bytes exactly, so any other content or length
            // fails.
            byte[] cmd = { 0xEF, 0xEF, 0x03, 0x26, 0x01, 0x08 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                byte[] answer = { 0xED, 0xFA, 0x03, 0x25, 0x01, 0x10 };

                if (resp.SequenceEqual(answer))
                {
                    return true;
                }
            }
            return false;
        }

        public override bool SetPumpOFF()
        {
            // Performs the same exchange as SetPumpON, with state byte 0x00 and its matching
            // checksum and expected reply.
            byte[] cmd = { 0xEF, 0xEF, 0x03, 0x26, 0x00, 0x07 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                byte[] answer = { 0xED, 0xFA, 0x03, 0x25, 0x00, 0x0F };

                if (resp.SequenceEqual(answer))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The queries run in this order and stop at the first failure, which can leave
        /// PnSnSettings partly updated. The fixed Pn, empty Sn and limits are written only after
        /// all five succeed, and calculateCalubrationX uses MinPowerLimit and MaxPowerLimit to pick
        /// a root.
        /// </summary>
        public override bool GetDeviceSettings()
        {
            if (!GetPumpStatus()) { return false; }
            if (!GetCurrentLimit()) { return false; }
            if (!GetCurrentTarget()) { return false; }
            if (!GetWorkingMode()) { return false; }
            if (!GetPowerTarget()) { return false; }

            PnSnSettings.Pn = "EDFA-PA";
            PnSnSettings.Sn = "";
            PnSnSettings.MinCurrentLimit = 0;
            PnSnSettings.MaxCurrentLimit = 550;
            PnSnSettings.MinPowerLimit = 0;
            PnSnSettings.MaxPowerLimit = 20;

            return true;
        }

        /// <summary>
        /// A value of 0x01 in reply byte 4 means on and any other value means off; PumpState is
        /// written only after a reply that reaches byte 4.
        /// </summary>
        public override bool GetPumpStatus()
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x25, 0x05 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                if (resp.Length < 5) { return false; }

                if (resp[4] == 0x01)
                {
                    PnSnSettings.PumpState = true;
                }
                else
                {
                    PnSnSettings.PumpState = false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Needs at least eight reply bytes and stores bytes 4 and 5 as a big-endian
        /// CurrentThreshold.
        /// </summary>
        private bool GetCurrentLimit()
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x09, 0xE9 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                if (resp.Length < 8)
                {
                    return false;
                }

                PnSnSettings.CurrentThreshold = Convert.ToUInt16(resp[4] * 256 + resp[5]);



                return true;
            }

            return false;
        }
        /// <summary>
        /// Stores bytes 4 and 5 big-endian in OutPutPumpCurrentACC, so 0x01, 0x2C stores 300.
        /// </summary>
        private bool GetCurrentTarget()
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x07, 0xE7 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                if (resp.Length < 8) { return false; }

                PnSnSettings.OutPutPumpCurrentACC = Convert.ToUInt16(resp[4] * 256 + resp[5]);

                return true;
            }

            return false;
        }

        /// <summary>
        /// 0x01 at index 4 maps to "ACC"; every other value, not only 0x00, maps to "APC".
        /// </summary>
        private bool GetWorkingMode()
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x05, 0xE5 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                if (resp.Length < 5) { return false; }

                if (resp[4] == 0x01)
                {
                    PnSnSettings.WorkMode = "ACC";
                }
                else
                {
                    PnSnSettings.WorkMode = "APC";
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Reverses SetOutPutPowerTarget: 199 tenths is 19.9 mW, about 12.99 dBm, stored rounded as
        /// 13.0; a zero value gives negative infinity.
        /// </summary>
        private bool GetPowerTarget()
        {
            byte[] cmd = { 0xEF, 0xEF, 0x02, 0x03, 0xE3 };
            byte[] resp = null;

            if (SendCommand(cmd, ref resp))
            {
                if ((resp.Length) < 6) { return false; }

                PnSnSettings.OutPutPowerTarget = (float)Math.Round(Convert_mW_To_dBm(Convert.ToUInt16(resp[4] * 256 + resp[5]) / 10.0f), 1);

                return true;
            }

            return false;
        }

        

    }
}
