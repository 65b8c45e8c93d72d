/*
 * Stand-in amplifier, EDFA-L / EDFA-N family (driver Amplifier_L): frames 55 AA 01 02 03 04, a
 * command byte, a data length, big-endian data and a two's-complement checksum. Set commands are
 * answered with their echo; queries with the value at bytes 8 and 9.
 */
namespace AmplifierStandIn
{
    public class FamilyL : Amplifier
    {
        public const string SerialNumber = "L2401000000001  ";
        // Character 8 ('C') gives the driver a 22 dBm model.
        public const string PartNumber = "EDFA-L-C22-FC-APC1";

        public float PumpCurrentThreshold = 900f;

        public FamilyL()
        {
            InputPower = -3f;
        }

        public override byte[] Answer(byte[] frame)
        {
            if (frame.Length < 9 || frame[0] != 0x55 || frame[1] != 0xAA)
                return null;
            if (frame[6] == 0x97)
                return Reply(frame[6], 40, PartNumber);
            if (frame[7] == 0x02)
                return Set(frame[6], GetBig(frame, 8)) ? frame : null;
            switch (frame[6])
            {
                case 0x0A: return Reply(0x0A, 26, SerialNumber);
                case 0x0C: return Status();
                case 0x1B: return Reply(0x1B, PumpOn ? 0 : 1);
                case 0x41: return Reply(0x41, Mode == "ACC" ? 0x00 : Mode == "AGC" ? 0x03 : 0x02);
                case 0x44: return Reply(0x44, (int)(PowerTarget * 100));
                case 0x47: return Reply(0x47, (int)(Gain * 100));
                case 0x51: return Reply(0x51, (int)(InputLosThreshold * 100));
                case 0x53: return Reply(0x53, (int)(OutputLosThreshold * 100));
                case 0x55: return Reply(0x55, (int)(NoOpticalPowerThreshold * 100));
                case 0x57: return Reply(0x57, (int)(ModuleTempLow * 10));
                case 0x59: return Reply(0x59, (int)(ModuleTempHigh * 10));
                case 0x5B: return Reply(0x5B, (int)(PumpTempLow * 10));
                case 0x5D: return Reply(0x5D, (int)(PumpTempHigh * 10));
                case 0x5F: return Reply(0x5F, (int)(PumpCurrentThreshold * 10));
                case 0xA7: return Reply(0xA7, (int)(Current * 10));
                default: return null;
            }
        }

        private bool Set(byte command, int value)
        {
            switch (command)
            {
                case 0x1A: PumpOn = value == 0; break;
                case 0x42: Mode = value == 0x00 ? "ACC" : value == 0x03 ? "AGC" : "APC"; break;
                case 0x45: PowerTarget = value / 100f; break;
                case 0x48: Gain = value / 100f; break;
                case 0x79: Current = (ushort)value / 10f; break;
                case 0x52: InputLosThreshold = value / 100f; break;
                case 0x54: OutputLosThreshold = value / 100f; break;
                case 0x56: NoOpticalPowerThreshold = value / 100f; break;
                case 0x58: ModuleTempLow = value / 10f; break;
                case 0x5A: ModuleTempHigh = value / 10f; break;
                case 0x5C: PumpTempLow = value / 10f; break;
                case 0x5E: PumpTempHigh = value / 10f; break;
                case 0x50: PumpCurrentThreshold = (ushort)value / 10f; break;
                default: return false;
            }
            return true;
        }

        /// <summary>
        /// Ten words from byte 8: pump current, pump temperature, TEC current (tenths), pump power,
        /// input, output, gain (hundredths), module temperature (tenths), supply voltage
        /// (hundredths) and the alarm; input below the input LOS threshold is alarm 0x01.
        /// </summary>
        private byte[] Status()
        {
            byte[] answer = Frame(0x0C, 29);
            int[] words =
            {
                (int)(PumpCurrent * 10), (int)(PumpTemperature * 10), PumpOn ? 1200 : 0,
                PumpOn ? 2350 : -6000, (int)(InputPower * 100), (int)(OutputPower * 100),
                (int)((OutputPower - InputPower) * 100), (int)(ModuleTemperature * 10), 500,
                InputPower < InputLosThreshold ? 0x01 : 0x00
            };
            for (int i = 0; i < words.Length; i++)
                PutBig(answer, 8 + 2 * i, words[i]);
            return Checked(answer);
        }

        private static byte[] Reply(byte command, int value)
        {
            byte[] answer = Frame(command, 11);
            PutBig(answer, 8, value);
            return Checked(answer);
        }

        private static byte[] Reply(byte command, int length, string text)
        {
            byte[] answer = Frame(command, length);
            PutText(answer, 8, text);
            return Checked(answer);
        }

        private static byte[] Frame(byte command, int length)
        {
            byte[] answer = new byte[length];
            // The length byte counts only the data: 8 header bytes and 1 checksum byte are taken
            // off the total, so Reply's 11 bytes give 2 and Status's 29 bytes give 20, which is
            // ten words.
            byte[] head = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, command, (byte)(length - 9) };
            head.CopyTo(answer, 0);
            return answer;
        }
    }
}
