/*
 * Stand-in amplifier, EDFA-M / EDFA-PM family (driver Amplifier_M): frames 55 AA 00 00 00 6F, a
 * request byte, a data length, big-endian data and a two's-complement checksum. Set commands are
 * answered with their echo; pump-current commands with their echo and a two-byte status.
 */
namespace AmplifierStandIn
{
    public class FamilyM : Amplifier
    {
        public const string SerialNumber = "X5020001";
        // Characters 7 and 8 ("33") give the driver a 33 dBm model.
        public const string PartNumber = "EDFA-M33-FC-APC1";

        /// <summary>
        /// The power set-point as the device holds it, in tenths of a dBm, after the program's
        /// calibration; the output follows it.
        /// </summary>
        public int TargetTenths = 250;

        public FamilyM()
        {
            InputPower = 2f;
            InputLosThreshold = -10f;
            Current = 3000f;
        }

        public override byte[] Answer(byte[] frame)
        {
            if (frame.Length < 9 || frame[0] != 0x55 || frame[1] != 0xAA || frame[5] != 0x6F)
                return null;
            int value = frame[7] == 0x02 ? GetBig(frame, 8) : 0;
            switch (frame[6])
            {
                case 0x1F: return TextReply(0x1F, SerialNumber.PadRight(16));
                case 0x1E: return TextReply(0x1E, PartNumber);
                case 0x5F: return ThresholdsReply();
                case 0x2E: return SettingsReply();
                case 0x2F: return StatusReply();
                case 0x20: PumpOn = value == 0; return frame;
                case 0x21: Mode = value == 1 ? "ACC" : "APC"; return frame;
                case 0x25: TargetTenths = value; return frame;
                case 0x23:
                    Current = (ushort)value;
                    byte[] answer = new byte[frame.Length + 2];
                    frame.CopyTo(answer, 0);
                    return answer;
                default: return null;
            }
        }

        /// <summary>
        /// Output power in hundredths: the set-point in power control, else the base model.
        /// </summary>
        private int OutputHundredths()
        {
            if (PumpOn && Mode == "APC") return TargetTenths * 10;
            return (int)(OutputPower * 100);
        }

        /// <summary>
        /// Eleven words from byte 10: pump and module temperature, pre-amplifier and TEC current
        /// (tenths), both pump currents, input, pre-amplifier output, both outputs (hundredths)
        /// and the alarm byte: 0x70 is no alarm, 0x02 input LOS below the input threshold.
        /// </summary>
        private byte[] StatusReply()
        {
            byte[] answer = Frame(0x2F, 33);
            int[] words =
            {
                (int)(PumpTemperature * 10), (int)(ModuleTemperature * 10), PumpOn ? 1500 : 0, 350,
                (int)PumpCurrent, PumpOn ? 200 : 0, (int)(InputPower * 100), PumpOn ? 1050 : -4000,
                OutputHundredths(), OutputHundredths(), InputPower < InputLosThreshold ? 0x02 : 0x70
            };
            for (int i = 0; i < words.Length; i++)
                PutBig(answer, 10 + 2 * i, words[i]);
            return Checked(answer);
        }

        private byte[] SettingsReply()
        {
            byte[] answer = Frame(0x2E, 33);
            int[] words = { PumpOn ? 0 : 1, Mode == "ACC" ? 1 : 0, 0, 0, 0, 0, (int)Current, 0, TargetTenths, TargetTenths };
            for (int i = 0; i < words.Length; i++)
                PutBig(answer, 8 + 2 * i, words[i]);
            return Checked(answer);
        }

        private byte[] ThresholdsReply()
        {
            byte[] answer = Frame(0x5F, 49);
            int[] values = { 300, 2000, 900, 1800, 6000, 3000, 500, 2500, (int)(InputLosThreshold * 10), (int)(PumpTempHigh * 10) };
            for (int i = 0; i < values.Length; i++)
            {
                answer[8 + 4 * i] = (byte)(values[i] >> 24);
                answer[9 + 4 * i] = (byte)(values[i] >> 16);
                PutBig(answer, 10 + 4 * i, values[i]);
            }
            return Checked(answer);
        }

        private static byte[] TextReply(byte request, string text)
        {
            byte[] answer = Frame(request, 25);
            PutText(answer, 8, text);
            return Checked(answer);
        }

        private static byte[] Frame(byte request, int length)
        {
            byte[] answer = new byte[length];
            byte[] head = { 0x55, 0xAA, 0x00, 0x00, 0x00, 0x6F, request, (byte)(length - 9) };
            head.CopyTo(answer, 0);
            return answer;
        }
    }
}
