/*
 * Stand-in amplifier, EDFA-C family (driver Amplifier_C), also its "EYDFA-33dBm" unit: frames
 * AA 55, a command byte, a payload length, the payload and its two-byte sum. Values are
 * little-endian; writes are acknowledged with zeros in bytes 4 to 6. The one target (C3) is a
 * power in mW or a current, after the mode, times OutputCoefficient.
 */
using System;

namespace AmplifierStandIn
{
    public class FamilyC : Amplifier
    {
        public const string SerialDigits = "240100123";
        private const int OutputCoefficient = 10;

        public readonly bool Unit33;
        public bool Saved;
        /// <summary>
        /// The 33 dBm unit's set-point: the output power in mW, carried as (mW - 68.618) / 1.2406.
        /// </summary>
        public int Raw33 = 750;

        public FamilyC(bool unit33)
        {
            Unit33 = unit33;
            InputPower = -5f;
            PowerTarget = 17f;
            Current = 600f;
            // The 33 dBm unit runs in current control only; its target is the output power.
            if (unit33) Mode = "ACC";
        }

        public float Output33
        {
            get { return PumpOn ? (float)Math.Round(Raw33 * 1.2406 + 68.618) : 0f; }
        }

        public override byte[] Answer(byte[] frame)
        {
            if (frame.Length < 6 || frame[0] != 0xAA || frame[1] != 0x55)
                return null;
            bool write = frame[3] > 0;
            switch (frame[2])
            {
                case 0xD1: return SerialReply();
                case 0xD3: return StatusReply();
                case 0xA2:
                    if (!write) return Reply(0xA2, Mode == "APC" ? 0 : 1);
                    if (!Unit33) Mode = frame[4] == 0x01 ? "ACC" : "APC";
                    return Acknowledge(0xA2);
                case 0xC3:
                    if (!write) return Reply(0xC3, Target());
                    int raw = GetLittle(frame, 4);
                    if (Unit33) Raw33 = raw;
                    else if (Mode == "ACC") Current = raw / (float)OutputCoefficient;
                    else PowerTarget = (float)(10 * Math.Log10((ushort)raw / (double)OutputCoefficient));
                    return Acknowledge(0xC3);
                case 0xC1: PumpOn = frame[4] == 0x01; return Acknowledge(0xC1);
                case 0xA1: Saved = true; return Acknowledge(0xA1);
                default: return null;
            }
        }

        private int Target()
        {
            if (Unit33) return Raw33;
            if (Mode == "ACC") return (int)(Current * OutputCoefficient);
            return (int)Math.Round(Math.Pow(10, PowerTarget / 10) * OutputCoefficient);
        }

        /// <summary>
        /// Bytes 12 to 20 are the serial digits, 21 the unit code (0), 22 and 23 the maximum, 24
        /// the mode (1 APC, 2 ACC) and 27 the output coefficient. The maximum names the model: 100
        /// mW in APC and 1000 mA in ACC give EDFA-20dBm, 2000 in ACC the 33 dBm unit.
        /// </summary>
        private byte[] SerialReply()
        {
            byte[] answer = new byte[30];
            answer[0] = 0xAA; answer[1] = 0x55; answer[2] = 0xD1;
            for (int i = 0; i < SerialDigits.Length; i++)
                answer[12 + i] = (byte)(SerialDigits[i] - '0');
            PutLittle(answer, 22, Unit33 ? 2000 : Mode == "APC" ? 100 : 1000);
            answer[24] = (byte)(Mode == "APC" ? 1 : 2);
            answer[27] = OutputCoefficient;
            return answer;
        }

        /// <summary>
        /// Byte 4 is the pump, 5 the alarm bits (0x04: input power abnormal, below -20 dBm), then
        /// words from byte 6: temperatures in 0.01 K, input in hundredths of a dBm, pump current;
        /// the 33 dBm unit sends both pump currents, input in µW and output in mW.
        /// </summary>
        private byte[] StatusReply()
        {
            byte[] answer = new byte[18];
            answer[0] = 0xAA; answer[1] = 0x55; answer[2] = 0xD3;
            answer[4] = (byte)(PumpOn ? 1 : 0);
            answer[5] = (byte)(InputPower < -20 ? 0x04 : 0x00);
            int[] words = Unit33
                ? new[] { Kelvin(ModuleTemperature), PumpOn ? Raw33 : 0, PumpOn ? Raw33 / 2 : 0, (int)Math.Round(Math.Pow(10, InputPower / 10) * 1000), (int)Output33 }
                : new[] { Kelvin(ModuleTemperature), (int)(InputPower * 100), (int)PumpCurrent, Kelvin(PumpTemperature), 0 };
            for (int i = 0; i < words.Length; i++)
                PutLittle(answer, 6 + 2 * i, words[i]);
            return answer;
        }

        private static int Kelvin(float celsius)
        {
            return (int)Math.Round((celsius + 273.15f) * 100);
        }

        private static byte[] Reply(byte command, int value)
        {
            byte[] answer = { 0xAA, 0x55, command, 0x02, 0, 0, 0, 0 };
            PutLittle(answer, 4, value);
            return answer;
        }

        private static byte[] Acknowledge(byte command)
        {
            return new byte[] { 0xAA, 0x55, command, 0x01, 0x00, 0x00, 0x00 };
        }
    }
}
