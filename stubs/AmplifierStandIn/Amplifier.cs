/*
 * Stand-in amplifier, the device: the state that the program's set commands write and that its
 * queries and status read back. A family class decodes its own frames into this state.
 */
using System;

namespace AmplifierStandIn
{
    public abstract class Amplifier
    {
        public bool PumpOn = true;
        /// <summary>APC (power control), ACC (current control) or AGC (gain control).</summary>
        public string Mode = "APC";
        public float PowerTarget = 20f;       // dBm
        public float Current = 500f;          // mA
        public float Gain = 20f;              // dB
        public float InputPower;              // dBm, from the command line
        public float InputLosThreshold = -25f;
        public float OutputLosThreshold = 0f;
        public float NoOpticalPowerThreshold = -30f;
        public float ModuleTempLow = 0f, ModuleTempHigh = 50f;
        public float PumpTempLow = 10f, PumpTempHigh = 40f;
        public float CurrentThreshold = 1000f;
        public float ModuleTemperature = 32.5f;
        public float PumpTemperature = 25f;

        /// <summary>
        /// The answer to one frame, or null when the frame is not understood.
        /// </summary>
        public abstract byte[] Answer(byte[] frame);

        /// <summary>
        /// With the pump on, power control gives the target, current control 1 dBm per 50 mA and
        /// gain control input plus gain; with the pump off the output is dark.
        /// </summary>
        public float OutputPower
        {
            get
            {
                if (!PumpOn) return -60f;
                if (Mode == "ACC") return Current / 50f;
                if (Mode == "AGC") return InputPower + Gain;
                return PowerTarget;
            }
        }

        /// <summary>
        /// The pump current measured: the set current in current control, 25 mA per dBm
        /// otherwise, 0 with the pump off.
        /// </summary>
        public float PumpCurrent
        {
            get
            {
                if (!PumpOn) return 0f;
                if (Mode == "ACC") return Current;
                return Math.Max(OutputPower, 0f) * 25f;
            }
        }

        public static Amplifier Create(string family)
        {
            switch (family)
            {
                case "L": return new FamilyL();
                case "H": return new FamilyH();
                case "C": return new FamilyC(false);
                case "C33": return new FamilyC(true);
                case "M": return new FamilyM();
                case "SP": return new FamilySP();
                default: throw new ArgumentException("Unknown family " + family + ": L, H, C, C33, M or SP");
            }
        }

        /// <summary>
        /// Big-endian 16-bit value, as most families send it.
        /// </summary>
        protected static void PutBig(byte[] frame, int index, int value)
        {
            frame[index] = (byte)(value >> 8);
            frame[index + 1] = (byte)value;
        }

        protected static void PutLittle(byte[] frame, int index, int value)
        {
            frame[index] = (byte)value;
            frame[index + 1] = (byte)(value >> 8);
        }

        protected static int GetBig(byte[] frame, int index)
        {
            return (short)((frame[index] << 8) | frame[index + 1]);
        }

        protected static int GetLittle(byte[] frame, int index)
        {
            return (short)(frame[index] | (frame[index + 1] << 8));
        }

        /// <summary>
        /// Ends the frame with the two's complement of the sum of its bytes from index 2, as the
        /// L and M families do.
        /// </summary>
        protected static byte[] Checked(byte[] answer)
        {
            byte sum = 0;
            for (int i = 2; i < answer.Length - 1; i++)
                sum += answer[i];
            answer[answer.Length - 1] = (byte)(0x100 - sum);
            return answer;
        }

        protected static void PutText(byte[] frame, int index, string text)
        {
            for (int i = 0; i < text.Length; i++)
                frame[index + i] = (byte)text[i];
        }
    }
}
