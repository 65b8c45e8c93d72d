/*
 * Provides the shared base for the serial-line amplifier drivers. Drivers open the port in
 * Connect, using the name given to SetPortName, and implement the protocol commands. This class
 * supplies the locked write-wait-read exchange, big-endian decoding helpers, dBm/mW conversion and
 * a quadratic calibration kept in the static K. Optional commands return false unless a driver
 * overrides them, and CreateAmplifier picks the driver class from a model name. PnSnSettings holds
 * the settings and limits that drivers fill in and that the calibration inverse reads.
 */
using System.IO.Ports;

namespace EDFA_LP
{
    abstract class BaseAmplifier : IDisposable
    {
        /// <summary>
        /// Serializes whole command/response exchanges in SendCommand, so two threads cannot
        /// interleave writes and reads on the one port.
        /// </summary>
        protected readonly object _portLock = new object();
        /// <summary>
        /// Created by a driver's Connect and stays null until then.
        /// </summary>
        protected SerialPort? EdfaSerialPort;
        protected string? PortNameParam;
        /// <summary>
        /// Drivers fill this from the device, SetCalibration(string, string) may overwrite it from
        /// XML, and calculateCalubrationX reads its power limits.
        /// </summary>
        public PnSn PnSnSettings = new PnSn { XmlLimitsFlag = false, UseMwPowerUnits = false };
        /// <summary>
        /// Milliseconds SendCommand waits after writing before it sizes and reads the reply; bytes
        /// that arrive later are not part of that reply.
        /// </summary>
        protected int sleeptime = 150; //ms
        private EDFA_NET6.XmlParser XmlCalibrationSet = new();
        protected BaseAmplifier() { }

        /// <summary>
        /// False when no port has been created, as well as when the port is closed.
        /// </summary>
        public bool IsConnected => EdfaSerialPort?.IsOpen ?? false;
        public abstract bool Connect();
        public abstract bool GetSerialNumber();
        public abstract bool GetDeviceStatus(out DeviceStatus status);
        public abstract bool SetDeviceWorkMode(string mode);
        public abstract bool SetOutPutPowerTarget(float powervalue);
        public abstract bool SetACCPumpCurrent(float currentvalue);
        public abstract bool SetPumpON();
        public abstract bool SetPumpOFF();
        public abstract bool GetPumpStatus();
        public abstract bool GetDeviceSettings();

        /// <summary>
        /// Closing the port is the only cleanup, and Disconect's result is ignored.
        /// </summary>
        public virtual void Dispose()
        {
            Disconect();
        }

        /// <summary>
        /// This overload returns 0 and the ref overload does nothing; drivers that frame commands
        /// with a checksum override one of them.
        /// </summary>
        public virtual byte CalculateCheckSum(byte[] cmd, int begin, int end) { return 0; }
        public virtual void CalculateCheckSum(ref byte[] cmd, int begin, int end) { }

        /// <summary>
        /// Each of these returns false unless a driver overrides it, so a false result can mean
        /// either unsupported or failed.
        /// </summary>
        public virtual bool SetGain(float gainvalue) { return false; }
        public virtual bool LockSettings() { return false; }
        public virtual bool SetInputPowerLosThreshold(float thresholdvalue) { return false; }
        public virtual bool SetOutputPowerLosThreshold(float thresholdvalue) { return false; }
        public virtual bool SetNoOpticalPowerThreshold(float thresholdvalue) { return false; }
        public virtual bool SetModuleTempLowThreshold(float thresholdvalue) { return false; }
        public virtual bool SetModuleTempHighThreshold(float thresholdvalue) { return false; }
        public virtual bool SetPumpTempLowThreshold(float thresholdvalue) { return false; }
        public virtual bool SetPumpTempHighThreshold(float thresholdvalue) { return false; }
        public virtual bool SetPumpCurrentThreshold(float currentvalue) { return false; }
        public virtual void SetPortName(string _pName) { PortNameParam = _pName; }
        /// <summary>
        /// Applies the quadratic held in the static K; with the default a=0, b=1, c=0 it is the
        /// identity, so 5 gives 5.
        /// </summary>
        protected virtual float calculateCalubrationY(float _x)
        {
            return (float)(K.a * Math.Pow(_x, 2) + K.b * _x + K.c);
        }
        /// <summary>
        /// Input values only get the offset input_c added; a, b and c play no part.
        /// </summary>
        protected virtual float calculateCalubrationInput(float _x)
        {
            return _x + K.input_c;
        }
        /// <summary>
        /// Solves a*x^2 + b*x + c = y with the coefficients in K, so it inverts
        /// calculateCalubrationY, and picks a root inside the current power limits; -99 means no
        /// root qualified.
        /// </summary>
        protected virtual float calculateCalubrationX(float _y)
        {
            float x = 0;

            // Linear case returns (y - c) / b, so with the default K, y = 7 gives 7; a zero b
            // yields an infinity or NaN from float division rather than an exception.
            if (K.a == 0)
            {
                x = (_y - K.c) / K.b;
                return x;
            }
            float D = K.b * K.b - 4 * K.a * (K.c - _y);
            // This is exact float equality, so only a discriminant of exactly zero takes the
            // double-root branch.
            if (D == 0)
            {
                x = -K.b / (2 * K.a);
            }
            else
            {
                // A negative D makes Math.Sqrt return NaN, so both roots are NaN, every comparison
                // below is false and the result is -99.
                float x1 = (float)(-K.b + Math.Sqrt(D)) / (2 * K.a);
                float x2 = (float)((-K.b - Math.Sqrt(D)) / (2 * K.a));

                // x1 is preferred, and a root must be positive and strictly between MinPowerLimit
                // and MaxPowerLimit, so a root equal to a limit is rejected. Example: a=1, b=-5,
                // c=6 and y=0 give roots 3 and 2, and with limits 0 to 20 the result is 3.
                if (x1 > 0 && x1 > PnSnSettings.MinPowerLimit && x1 < PnSnSettings.MaxPowerLimit)
                {
                    x = x1;
                }
                else if (x2 > 0 && x2 > PnSnSettings.MinPowerLimit && x2 < PnSnSettings.MaxPowerLimit)
                {
                    x = x2;
                }
                else
                {
                    x = -99;
                }
            }

            return x;
        }
        public virtual bool SetOutPutPowerTarget_MultyChanelMode(float powervalue, ushort chanel) { return false; }

        public virtual bool GetOutPutPowerTarget_MultyChanelMode() { return false; }
        public virtual bool SetTemperatureSeedLaser(float temperature) { return false; }
        public virtual bool GetAPCUsingCommand() { return false; }
        public virtual bool GetTemperatureSeedLaser() { return false; }
        public virtual bool RestoreFactorySettings() { return false; }
        public virtual bool SetDeviceWorkMode2(string mode) { return false; }
        public virtual bool SetOutPutPowerTarget2(float powervalue) { return false; }
        public virtual bool SetACCPumpCurrent2(float currentvalue) { return false; }
        public virtual bool SetACCPumpCurrent3(float currentvalue) { return false; }
        /// <summary>
        /// For example, 10 dBm gives 10 mW and 0 dBm gives 1 mW.
        /// </summary>
        public virtual float Convert_dBm_To_mW(float dBm)
        {
            return (float)Math.Pow(10.0, dBm / 10.0f);
        }
        /// <summary>
        /// For example, 100 mW gives 20 dBm; 0 mW gives negative infinity from Math.Log10.
        /// </summary>
        public virtual float Convert_mW_To_dBm(float mW)
        {
            return 10.0f * (float)Math.Log10(mW);
        }
        /// <summary>
        /// Returns true only when an open port was closed without an exception, and false when not
        /// connected or when Close threw.
        /// </summary>
        public virtual bool Disconect()
        {
            if (IsConnected)
            {
                try
                {
                    EdfaSerialPort.Close();
                    return true;
                }
                catch (Exception)
                {
                    // Упал конект
                    return false;
                }
            }
            else
            {
                return false;
            }

        }
        /// <summary>
        /// Any write failure, including a write timeout, becomes false.
        /// </summary>
        protected virtual bool WriteToSerial(byte[] command)
        {
            try
            {
                EdfaSerialPort.Write(command, 0, command.Length);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// True only if one Read call fills the whole buffer; a short read, a timeout or any other
        /// exception gives false.
        /// </summary>
        protected virtual bool ReadFromSerial(ref byte[] answer)
        {
            try
            {
                return EdfaSerialPort.Read(answer, 0, answer.Length) == answer.Length;
            }
            catch (TimeoutException)
            {
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Without a port, or with a closed one, the result is false. Otherwise the buffers are
        /// cleared first so that stale bytes from an earlier exchange are not taken as this reply.
        /// After the write the method sleeps for sleeptime, then replaces response with an array
        /// sized to the bytes already received, which may be zero-length; callers therefore check
        /// the length before indexing.
        /// </summary>
        protected virtual bool SendCommand(byte[] command, ref byte[] response)
        {
            lock (_portLock)
            {
                if (IsConnected)
                {
                    EdfaSerialPort.DiscardInBuffer();
                    EdfaSerialPort.DiscardOutBuffer();
                    if (WriteToSerial(command))
                    {
                        Thread.Sleep(sleeptime);
                        response = new byte[EdfaSerialPort.BytesToRead];
                        return ReadFromSerial(ref response);
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Decodes consecutive big-endian 16-bit words from startbyte up to lastbyte as unsigned
        /// values, so 0x01, 0x2C gives 300; the byte swap relies on a little-endian host. The
        /// result always has 100 slots, so the range may cover at most 200 bytes, and unused slots
        /// stay 0.
        /// </summary>
        protected virtual uint[] ConvertToUint(byte[] resp, int startbyte, int lastbyte)
        {
            uint[] data = new uint[100];
            int index = 0;

            for (int i = startbyte; i < lastbyte; i = i + 2)
            {
                byte[] bytes = { resp[i + 1], resp[i], 0, 0 };
                data[index] = BitConverter.ToUInt32(bytes, 0);
                index++;
            }
            return data;
        }
        /// <summary>
        /// Uses the same pairing as ConvertToUint but is signed through ToInt16, so 0xFF, 0xFE
        /// gives -2.
        /// </summary>
        protected virtual int[] ConvertToInt(byte[] resp, int startbyte, int lastbyte)
        {
            int[] data = new int[100];
            int index = 0;

            for (int i = startbyte; i < lastbyte; i = i + 2)
            {
                byte[] bytes = { resp[i + 1], resp[i] };
                data[index] = BitConverter.ToInt16(bytes, 0);
                index++;
            }
            return data;
        }

        /// <summary>
        /// Little-endian variant: the first byte of each pair is the low byte, so 0x2C, 0x01 gives
        /// 300.
        /// </summary>
        protected virtual int[] ConvertToIntLittle(byte[] resp, int startbyte, int lastbyte)
        {
            int[] data = new int[100];
            int index = 0;

            for (int i = startbyte; i < lastbyte; i = i + 2)
            {
                byte[] bytes = { resp[i], resp[i + 1] };
                data[index] = BitConverter.ToInt16(bytes, 0);
                index++;
            }
            return data;
        }

        /// <summary>
        /// Writes the bytes to the console as hyphenated hex such as EF-EF-02, prefixed Command
        /// when flag is true and Answer otherwise.
        /// </summary>
        protected virtual void PrintBytesAsString(bool flag, byte[] command)
        {
            if (command == null)
            {
                Console.WriteLine("NULL");
                return;
            }
            string type = flag ? "Command " : "Answer ";
            string data = BitConverter.ToString(command);

            Console.WriteLine(type + data);
        }

        /// <summary>
        /// Decodes big-endian signed 32-bit values in steps of four bytes, so 0x00, 0x00, 0x01,
        /// 0x2C gives 300; this also holds at most 100 results.
        /// </summary>
        protected virtual int[] ConvertToInt4Bytes(byte[] resp, int startbyte, int lastbyte)
        {
            int[] data = new int[100];
            int index = 0;

            for (int i = startbyte; i < lastbyte; i = i + 4)
            {
                byte[] bytes = { resp[i + 3], resp[i + 2], resp[i + 1], resp[i] };

                data[index] = BitConverter.ToInt32(bytes, 0);
                index++;
            }
            return data;
        }

        /// <summary>
        /// Static, so the new a, b and c apply to every amplifier instance at once; input_c is left
        /// unchanged.
        /// </summary>
        public static void SetCalibration(float _a, float _b, float _c)
        {
            BaseAmplifier.K.a = _a;
            BaseAmplifier.K.b = _b;
            BaseAmplifier.K.c = _c;

        }

        /// <summary>
        /// Does nothing if the XML cannot be loaded; otherwise LoadCalibration receives
        /// PnSnSettings and the shared K by ref and may replace either one.
        /// </summary>
        public virtual void SetCalibration(string deviceType, string SN)
        {
            if (!XmlCalibrationSet.LoadXml())
            {
                return;
            }
            XmlCalibrationSet.LoadCalibration(ref PnSnSettings, ref K, deviceType, SN);
        }

        /// <summary>
        /// Maps the character at index 7 of devicePN to a fixed string. Inputs of seven characters
        /// or fewer give an empty string and unlisted characters give "00"; for example, 'C' at
        /// index 7 yields "22".
        /// </summary>
        public virtual string GetModelPowerByPN(string devicePN)
        {
            if (devicePN.Length <= 7)
                return "";
            switch (devicePN.ToCharArray()[7].ToString())
            {
                case "A":
                    return "10";

                case "B":
                    return "15";
                case "2":
                    return "17";
                case "3":
                    return "20";
                case "C":
                    return "22";
                case "D":
                    return "23";
                case "W":
                    return "23";
                case "E":
                    return "24";
                case "F":
                    return "25";
                case "G":
                    return "26";
                case "H":
                    return "27";
                case "1":
                    return "30";
                case "5":
                    return "33";
                case "P":
                    return "45";
                case "7":
                    return "37";
                case "6":
                    return "40";
                case "4":
                    return "41";
                default:
                    return "00";
            }


        }
        /// <summary>
        /// Holds the single calibration shared by all instances; the default a=0, b=1, c=0,
        /// input_c=0 makes both forward calibration functions the identity.
        /// </summary>
        protected static Calibration K = new Calibration { a = 0, b = 1, c = 0, input_c = 0 };

        /// <summary>
        /// Chooses the driver class by exact, case-sensitive model name, and some drivers also
        /// receive that name. Any unknown name returns null, so callers must check the result
        /// before use.
        /// </summary>
        public static BaseAmplifier CreateAmplifier(string model)
        {
            if (model == "EDFA-L")
                return new EDFA_NET6.Amplifier_L("EDFA-L");
            else if (model == "EDFA-N")
                return new EDFA_NET6.Amplifier_L("EDFA-N");
            else if (model == "EDFL")
                return new EDFA_NET6.Amplifier_L("EDFL");
            else if (model == "EDFA-H")
                return new EDFA_NET6.Amplifier_H();
            else if (model == "EDFA-C")
                return new EDFA_NET6.Amplifier_C();
            else if (model == "EDFA-M")
                return new EDFA_NET6.Amplifier_M();
            else if (model == "EDFA-PM")
                return new EDFA_NET6.Amplifier_M("EDFA-PM");
            else if (model == "EDFA-SP")
                return new EDFA_NET6.Amplifier_SP();
            else if (model == "EYDFA-A-H")
                return new EDFA_NET6.Amplifier_A_MSA(model);
            else if (model == "EDFA-PA")
                return new EDFA_NET6.Amplifier_PA();
            else if (model == "EDFA-T")
                return new EDFA_NET6.Amplifier_M("EDFA-T");
            else if (model == "YTFA-BH" || model == "YTFA-BL" || model == "EDFA-BL")
                return new EDFA_NET6.Amplifier_BL_BH(model);
            else
                return null;
        }
    }
}
