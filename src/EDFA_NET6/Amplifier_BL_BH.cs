/*
 * Exchanges a simpler frame format with a second amplifier family. Requests start with 0xEF 0xEF,
 * a length byte and a control byte, and end with a plain byte sum of everything before it. Reads
 * go through GetParametr and decode big-endian 16-bit fields from index 4; powers carry a +70
 * offset in 0.01 units and temperatures are in 0.01 °C. After each setter sends its frame,
 * IsCorrectAnswer refreshes all settings through GetDeviceSettings and then checks the answer's
 * head, control byte and checksum. A full status needs GetDeviceStatus followed by the
 * GetTemperature request.
 */
using System;
using System.Linq;
using System.IO.Ports;
using EDFA_LP;

namespace EDFA_NET6
{
    // Command list
    /*
     * Read optical power operating parameters command T4-T5 - GetPowerTarget();
     * Read work mode command T6-T7 - GetWorkMode();
     * Get current target T8-T9 - GetCurrentTarget();
     * Get max current limit command T10-T11 - GetMaxCurrentLimit();
     * Get Temperature Status command T12-T13 - GetTemperature();
    */

    // EDFA YTFA-BL;YTFA-BH;EDFA-BL;EDFA-BH
    class Amplifier_BL_BH : BaseAmplifier
    {
        // Serial port parameters
        private int BaudRateParam = 9600;
        private int DataBitsParam = 8;
        private StopBits StopBitsParam = StopBits.One;
        /// <summary>
        /// Never assigned, so the port uses Parity.None; the timeouts for this family are 400 ms.
        /// </summary>
        private Parity ParutyParam;
        private int ReadTimeoutParam = 400;
        private int WriteTimeoutParam = 400;
        /// <summary>
        /// "YTFA-BL" selects a different current field and control byte. "YTFA-BH" and "EDFA-BL"
        /// add a second pump current to the status.
        /// </summary>
        private string EdfaType;

        // Constructor
        public Amplifier_BL_BH(string type)
        {
            EdfaType = type;
        }

        // Open serial port connection
        public override bool Connect()
        {
            // Create SerialPort parametrs for comunication with device
            if (PortNameParam != null)
            {
                // A new port is built only when a name is set; otherwise the existing port object
                // is opened.
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
            }
            try
            {
                // An exception from Open is swallowed and reported as false through IsOpen.
                EdfaSerialPort.Open();
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }
            
            return EdfaSerialPort.IsOpen;
        }

        // Calcutaion sum of bytes
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            // This checksum is the plain sum mod 256, not its negation. Example: the power-target
            // frame EF EF 04 04 21 34 sums to 571, which wraps to 59 (0x3B).
            byte chksum = 0;
            for(int i = begin; i < end; i++)
            {
                chksum += cmd[i];
            }
            return chksum;
        }

        // Get Parametr
        bool GetParametr(byte ctrlByte, byte chkByte, ref byte[] responce)
        {
            // The caller passes a precomputed checksum, EF+EF+02+ctrl mod 256. For example, 0x03
            // gives 483, which wraps to 227 (0xE3), and 0x25 gives 0x05.
            byte[] cmd = { 0xef, 0xef, 0x02, ctrlByte, chkByte };
            
            if (SendCommand(cmd, ref responce))
            {
                return true;
            }
            else
                return false;
        }

        // Command T4-T5 - Get power target
        bool GetPowerTarget()
        {
            byte[] cmd = null;

            if (GetParametr(0x03, 0xe3, ref cmd))
            {
                if (cmd.Length < 7) { return false; }

                // Power is stored as (dBm + 70) in 0.01 units, high byte first. Bytes 21 34 are
                // 8500, giving 85 - 70 = 15 dBm.
                PnSnSettings.OutPutPowerTarget = (cmd[4] * 256 + cmd[5]) / 100f - 70f;
                return true;
            }
            else
                return false;
        }

        // Command T6-T7 - Get work mode
        bool GetWorkMode()
        {
            byte[] cmd = null;

            if (GetParametr(0x05, 0xe5, ref cmd))
            {
                if (cmd.Length < 6) { return false; }

                // A byte other than 0 or 1 matches no arm, so the switch expression throws
                // SwitchExpressionException out of this method.
                PnSnSettings.WorkMode = cmd[4] switch
                {
                    0x00 => "APC",
                    0x01 => "ACC",
                };
                return true;
            }
            else
                return false;
        }

        // Command T8-T9 - Get current target
        bool GetCurrentTarget()
        {
            byte[] cmd = null;

            if (GetParametr(0x07, 0xe7, ref cmd))
            {
                if (cmd.Length < 8) { return false; }

                // The "YTFA-BL" answer carries the value in bytes 4..5, other types in bytes 6..7;
                // the length check of 8 covers both.
                if (EdfaType == "YTFA-BL") { 
                    PnSnSettings.OutPutPumpCurrentACC = cmd[4] * 256 + cmd[5];
                    return true;
                }
                else { PnSnSettings.OutPutPumpCurrentACC = cmd[6] * 256 + cmd[7];}

                return true;
            }
            else
                return false;
        }

        // Command T10-T11 - Get max current limit
        bool GetMaxCurrentLimit()
        {
            byte[] cmd = null;

            if (GetParametr(0x09, 0xe9, ref cmd))
            {
                if (cmd.Length < 8) { return false; }

                if(EdfaType == "YTFA-BL")
                {
                    PnSnSettings.CurrentThreshold = (cmd[4] * 256 + cmd[5]);
                    return true;
                }
                else
                {
                    PnSnSettings.CurrentThreshold = (cmd[6] * 256 + cmd[7]);

                }
                
                return true;
            }
            else
                return false;
        }

        // Command T12-T13 Get Temperature Status command 
        bool GetTemperature(ref DeviceStatus status)
        {
            byte[] cmd = null;

            if (GetParametr(0x0b, 0xeb, ref cmd))
            {
                if (cmd.Length < 8) { return false; }

                // Both temperatures are in 0.01 °C, high byte first: 09 C4 is 2500, giving 25.00
                // °C.
                status.PumpTemperature = (cmd[4] * 256f + cmd[5]) / 100f;
                status.CoreTemperature = (cmd[6] * 256f + cmd[7]) / 100f;

                return true;
            }
            else
                return false;

        }

        // Check amplifier answer: rebuild the expected answer from the answer head, control byte and checksum
        bool IsCorrectAnswer(ref byte[] cmd, ref byte[] responce, byte controlByte = 0)
        {
            // The expected answer keeps the received bytes from index 4 on, but requires ED FA at
            // the start, byte 2 equal to the length minus 3, and byte 3 equal to controlByte.
            // Callers pass the read code of the same setting, for example 0x03 after writing the
            // power target with 0x04. The last byte is then replaced by the sum of all bytes
            // before it, so a wrong checksum also fails the comparison.
            byte[] answerHead = { 0xed, 0xfa, (byte)(responce.Length - 3), controlByte };
            byte[] answerBody = responce.Skip(4).ToArray();
            byte[] expected = answerHead.Concat(answerBody).ToArray();
            expected[expected.Length - 1] = CalculateCheckSum(expected, 0, expected.Length - 1);
            // Refreshes every stored setting with five more requests before the result is decided;
            // its own return value is ignored.
            GetDeviceSettings();
            return responce.SequenceEqual(expected);
        }

        // Command (Packet head - 0xefef, command type - 00E0, packet length - 24) !IMPORTANT!
        // Get device Status Command work in APC and ACC mode!
        /*            +0-1  +2-3  +4-5  +8-10  +11-12  +13-14  +15-16  +17-18  +19-20  +21then...
          Example!    EF EF  23  00  00   00  32  FF  CC  FF  CC  00  00  00  32  00  00  00  00  00 
          Example!    EF EF  12  32  30   37  00  76  FF  CC  32  00  00  00  32  00  00  00  00  00 
                    1. PumpCurrent*0.1 mA       = 32  =  3.2 mA
                    2. Pump2Current*0.1 mA      = 00  =  0 mA
                    3. InputPower * 01 dBm      = 32  = 50 dBm - 70 = -20 dBm
                    4. OutputPower * 01 dBm     = 00  = 0 dBm - 70 = -70 dBm
                    5. PumpTemperature * 0,01C  = 32  = 50*0,01 = 0,5C
                    6. Pump2Temperature * 0,01C = 00  = 0*0,01  = 0C
                    7. CoreTemperature * 0,01C  = 32  = 50*0,01 = 0,5C
                 */

        // Command request device status (Packet head - 0xefef, command type - 00E0, packet length - 24)
        public override bool GetDeviceStatus(out DeviceStatus status)
        {
            byte[] cmd = { 0xef, 0xef, 0x02, 0x00, 0xe0 };
            byte[] responce = null;
            status = new DeviceStatus();

            if (SendCommand(cmd, ref responce))
            {
                // At least 17 bytes are required. The first four values from index 4 are pump
                // current, second pump current, input power and output power.
                if (responce.Length < 17) { return false; }
                int[] resultArray = ConvertToInt(responce, 4, 15);

                status.PumpCurrent = resultArray[0];
                if (EdfaType == "YTFA-BH" || EdfaType == "EDFA-BL") { status.Pump2Current = resultArray[1]; }
                // Powers carry the +70 offset in 0.01 units: raw 8500 gives 15 dBm and raw 0 gives
                // -70 dBm.
                status.InputPower = resultArray[2] / 100f - 70f;
                status.OutputPower = resultArray[3] / 100f - 70f;

                // Temperatures are not in this answer, so a second request fills them; if it
                // fails, the status call fails.
                if (GetTemperature(ref status)) { return true; }
                else { return false; }
            }
            else
                return false;
        }

        public override bool GetDeviceSettings()
        {
            PnSnSettings.MinCurrentLimit = 0.0f;
        
            PnSnSettings.MinPowerLimit = 0.0f;
            PnSnSettings.MaxPowerLimit = 100.0f;
            PnSnSettings.Pn = EdfaType;
            // The reads stop at the first failure, and later fields keep their old values.
            if (!GetPowerTarget()) { return false; }
            if (!GetWorkMode()) { return false; }
            if (!GetCurrentTarget()) { return false; }
            if (!GetMaxCurrentLimit()) { return false; }
            // The limit is the threshold that GetMaxCurrentLimit has just read.
            PnSnSettings.MaxCurrentLimit = PnSnSettings.CurrentThreshold;
            if (!GetPumpStatus()) { return false; }

            return true;
        }

        // Command T24-T25 - Check amplifier pump is running [Pump on - True / Pump off - False]
        public override bool GetPumpStatus()
        {
            byte[] cmd = null;
            if (GetParametr(0x25, 0x05, ref cmd))
            {
                if (cmd.Length < 6) { return false; }

                // 0x00 means off and 0x01 means on; any other value throws from the switch
                // expression.
                PnSnSettings.PumpState = cmd[4] switch
                {
                    0x00 => false,
                    0x01 => true,
                };
                return true;
            }
            else
                return false;
        }

        // Command C0-C1 - Set output power target
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            byte[] cmd = null, responce = null;
            // Adds the 70 offset and scales by 100: 15 dBm gives 8500 = 0x2134, sent as 21 34.
            byte[] targetpower = BitConverter.GetBytes((Int32)((powervalue + 70f) * 100));
            byte[] cmdHead = { 0xef, 0xef, 0x04, 0x04, targetpower[1], targetpower[0],0x00 };
            cmdHead[cmdHead.Length - 1] = CalculateCheckSum(cmdHead, 0, cmdHead.Length - 1);
            cmd = cmdHead;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(ref cmd, ref responce, 0x03);
            }
            return false;
        }

        // Command C6-C7 - Set work mode
        public override bool SetDeviceWorkMode(string mode)
        {
            byte[] cmd = null, responce = null;

            // Only APC and ACC exist for this family. Any other string, including AGC, throws
            // SwitchExpressionException before anything is sent.
            byte typeParam = mode switch
            {
                "APC" => 0x00,
                "ACC" => 0x01,
            };

            byte[] cmdHead = { 0xef, 0xef, 0x03, 0x06, typeParam,0x00 };
            cmdHead[cmdHead.Length - 1] = CalculateCheckSum(cmdHead, 0, cmdHead.Length - 1);
            cmd = cmdHead;

            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(ref cmd, ref responce, 0x05);
            }
            return false;
        }

        // Command C26-C27 - Set pump ON mode
        public override bool SetPumpON()
        {
            byte[] cmd = null, responce = null;
            byte[] cmdHead = { 0xef, 0xef, 0x03, 0x26, 0x01,0x00 };
            // End index 5 equals Length - 1, so bytes 0..4 are summed: EF EF 03 26 01 sums to 520,
            // which wraps to 0x08. The OFF frame gives 0x07.
            cmdHead[cmdHead.Length - 1] = CalculateCheckSum(cmdHead, 0, 0x05);
            cmd = cmdHead;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(ref cmd, ref responce, 0x25);
            }
            return false;
        }

        // Command C26-C27 - Set pump OFF mode
        public override bool SetPumpOFF()
        {
            byte[] cmd = null, responce = null;
            byte[] cmdHead = { 0xef, 0xef, 0x03, 0x26, 0x00, 0x00 };
            cmdHead[cmdHead.Length - 1] = CalculateCheckSum(cmdHead, 0, 0x05);
            cmd = cmdHead;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(ref cmd, ref responce, 0x25);
            }
            return false;
        }
        
        // Get Serial Number , not supported command for device
        public override bool GetSerialNumber()
        {
            // No request is sent; an empty Sn is stored and the method reports success.
            PnSnSettings.Sn = "";
            return true;
        }

        // Command C29-C30 - Set ONLY ACC pump current target 
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            byte[] cmd = null, responce = null;
            // 12 bit current value 
            byte[] targetcurrent = BitConverter.GetBytes((Int32)(currentvalue));
            // The current is sent unscaled, high byte first: 1200 is 0x04B0, sent as 04 B0. The
            // answer is checked against control 0x07, the code GetCurrentTarget reads with.
            byte controlByte = (EdfaType == "YTFA-BL") ? (byte)0x0C : (byte)0x0D; //Type control byte by EDFA type
            byte[] cmdHead = { 0xef, 0xef, 0x04, controlByte, targetcurrent[1], targetcurrent[0], 0x00 };
            cmdHead[cmdHead.Length - 1] = CalculateCheckSum(cmdHead, 0, cmdHead.Length - 1);
            cmd = cmdHead;
            if (SendCommand(cmd, ref responce))
            {
                return IsCorrectAnswer(ref cmd, ref responce, 0x07);
            }
            return false;
        }
    }
}
