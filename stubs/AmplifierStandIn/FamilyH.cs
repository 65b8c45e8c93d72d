/*
 * Stand-in amplifier, EDFA-H family (driver Amplifier_H): frames start "WSEYA", then a body
 * whose first byte counts the bytes before its one-byte sum. Values are little-endian, in
 * tenths; commands are acknowledged with "OK".
 */
namespace AmplifierStandIn
{
    public class FamilyH : Amplifier
    {
        public const string SerialNumber = "H2401001";
        // The last pair of digits ("33") gives the driver its 33.5 dBm limit.
        public const string Model = "EYDFA-33-HP";

        public bool Saved;

        public FamilyH()
        {
            InputPower = 0f;
            PowerTarget = 30f;
            Current = 3000f;
        }

        public override byte[] Answer(byte[] frame)
        {
            if (frame.Length < 10 || frame[0] != 0x57 || frame[1] != 0x53)
                return null;
            byte[] ok = { 0x4F, 0x4B };
            switch (frame[6])
            {
                case 0x01: return SerialReply();
                case 0x00: return StatusReply();
                case 0x08: return SettingsReply();
                case 0x07: Saved = true; return ok;
                case 0x1E: PumpOn = frame[8] == 0x4E; return ok;
                case 0x09:
                    if (frame[7] == 0x00) Mode = frame[8] == 0x01 ? "ACC" : "APC";
                    else if (frame[7] == 0x02) PowerTarget = GetLittle(frame, 8) / 10f;
                    else if (frame[7] == 0x03) Current = (ushort)GetLittle(frame, 8);
                    else return null;
                    return ok;
                default: return null;
            }
        }

        private byte[] SerialReply()
        {
            byte[] answer = new byte[28];
            PutText(answer, 7, Model);
            PutText(answer, 19, SerialNumber);
            return answer;
        }

        /// <summary>
        /// Eight words from byte 7: input, output, pump current, TEC current, pump temperature,
        /// second pump current, module temperature and pre-amplifier output.
        /// </summary>
        private byte[] StatusReply()
        {
            byte[] answer = new byte[24];
            int[] words =
            {
                (int)(InputPower * 10), (int)(OutputPower * 10), (int)PumpCurrent, PumpOn ? 800 : 0,
                (int)(PumpTemperature * 10), PumpOn ? 400 : 0, (int)(ModuleTemperature * 10), PumpOn ? 50 : -1000
            };
            for (int i = 0; i < words.Length; i++)
                PutLittle(answer, 7 + 2 * i, words[i]);
            return answer;
        }

        private byte[] SettingsReply()
        {
            byte[] answer = new byte[20];
            int[] words = { Mode == "ACC" ? 1 : 0, 200, (int)(PowerTarget * 10), (int)Current, 0, 100 };
            for (int i = 0; i < words.Length; i++)
                PutLittle(answer, 7 + 2 * i, words[i]);
            return answer;
        }
    }
}
