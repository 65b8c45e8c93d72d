/*
 * Stand-in amplifier, EDFA-SP family (driver Amplifier_SP): frames 55 AA and six FF, a request
 * byte, a count of the bytes after it, big-endian data and a two-byte checksum. Commands are
 * acknowledged with 0 in byte 10; the state block packs each reading as a big-endian word and an
 * alarm-level byte.
 */
namespace AmplifierStandIn
{
    public class FamilySP : Amplifier
    {
        // Read by the driver as one big-endian number: 01 02 03 04 05 is 4328719365.
        public static readonly byte[] SerialNumber = { 0x01, 0x02, 0x03, 0x04, 0x05 };

        public FamilySP()
        {
            InputPower = 5f;
            PowerTarget = 30f;
        }

        public override byte[] Answer(byte[] frame)
        {
            if (frame.Length < 12 || frame[0] != 0x55 || frame[1] != 0xAA)
                return null;
            switch (frame[8])
            {
                case 0x88: return StateBlock();
                case 0x9E: return SerialReply();
                case 0x11: PumpOn = frame[10] == 0x00; return Acknowledge(0x11);
                case 0x2E: PowerTarget = GetBig(frame, 10) / 10f; return Acknowledge(0x2E);
                default: return null;
            }
        }

        /// <summary>
        /// Readings from byte 10 in three-byte groups: module temperature, input and output (tenths),
        /// pump 1 current, pump 1 temperature (tenths), a module alarm value, pump 1 power (tenths);
        /// byte 89 is the pump (0 on), 90 the mode (0 APC) and 93 the pump in use. Input below
        /// 0 dBm carries level 4 (Low).
        /// </summary>
        private byte[] StateBlock()
        {
            byte[] answer = Frame(0x88, 96);
            int[] readings =
            {
                (int)(ModuleTemperature * 10), (int)(InputPower * 10), (int)(OutputPower * 10), (int)PumpCurrent,
                (int)(PumpTemperature * 10), 0, PumpOn ? 300 : -600
            };
            for (int i = 0; i < readings.Length; i++)
                PutBig(answer, 10 + 3 * i, readings[i]);
            answer[15] = (byte)(InputPower < 0 ? 4 : 0);
            answer[89] = (byte)(PumpOn ? 0 : 1);
            answer[90] = 0;
            answer[93] = 1;
            return SumChecked(answer);
        }

        private byte[] SerialReply()
        {
            byte[] answer = Frame(0x9E, 14);
            SerialNumber.CopyTo(answer, 3);
            PutBig(answer, 10, (int)(PowerTarget * 10));
            return SumChecked(answer);
        }

        private static byte[] Acknowledge(byte request)
        {
            return SumChecked(Frame(request, 13));
        }

        private static byte[] Frame(byte request, int length)
        {
            byte[] answer = new byte[length];
            byte[] head = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, request, (byte)(length - 10) };
            head.CopyTo(answer, 0);
            return answer;
        }

        private static byte[] SumChecked(byte[] answer)
        {
            byte sum = 0;
            for (int i = 2; i < answer.Length - 2; i++)
                sum += answer[i];
            answer[answer.Length - 2] = sum;
            answer[answer.Length - 1] = (byte)(0x100 - sum);
            return answer;
        }
    }
}
