/*
 * Defines the shared base for serial-port amplifier drivers. Subclasses implement connection and
 * device commands, while the base supplies a locked request/response exchange over one SerialPort,
 * big-endian byte decoders, dBm/mW conversion and a quadratic calibration. The calibration
 * coefficients live in one static Calibration shared by every instance. A caller gets a driver
 * from CreateAmplifier, sets the port name, calls Connect, then issues commands. Each command goes
 * through SendCommand, which clears the buffers, writes, waits sleeptime milliseconds and reads
 * whatever bytes have arrived.
 */
using EDFA_NET6;
using System;
using System.IO.Ports;
using System.Reflection.Emit;
using System.Runtime;
using System.Security.Cryptography;
using System.Security.Policy;
using System.Threading;
using System.Windows.Forms;

namespace EDFA_LP
{
    internal abstract class BaseAmplifier : IDisposable
    {
        /// <summary>
        /// Held by SendCommand for the whole write-wait-read cycle, so concurrent SendCommand calls
        /// don't interleave their frames on the one port.
        /// </summary>
        protected readonly object _portLock = new object();
        
        /// <summary>
        /// Device description and limits shared with subclasses. calculateCalubrationX reads its
        /// power limits, and SetCalibration(string,string) may overwrite it from XML.
        /// </summary>
        public PnSn PnSnSettings = new PnSn() { XmlLimitsFlag = false, UseMwPowerUnits = false };
        /// <summary>
        /// Milliseconds SendCommand waits after writing before sizing the reply from BytesToRead.
        /// If this is too short, the reply may be read partly or come back empty. Subclasses change
        /// it; Amplifier_C uses 200.
        /// </summary>
        protected int sleeptime = 150;
        /// <summary>
        /// Static, so one set of coefficients serves every amplifier instance. The defaults a=0,
        /// b=1, c=0 make both calibration maps identities, and input_c=0 leaves input power
        /// unchanged.
        /// </summary>
        protected static Calibration K = new Calibration { a = 0f, b = 1.0f, c = 0f, input_c = 0F };
        protected SerialPort EdfaSerialPort;
        protected string PortNameParam;

        protected BaseAmplifier(){}

        /// <summary>
        /// Loads calibration data for SetCalibration(string,string); each instance has its own
        /// parser.
        /// </summary>
        XmlParser XmlCalibrationSet = new XmlParser();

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
        public virtual void Dispose()
        {
            Disconect();
        }
        public bool IsConnected
        {
            get
            {
                // ?. - равносильно if(_port != null) return _port.IsOpen; else return False;
                return EdfaSerialPort?.IsOpen ?? false;
            }
        }

        public virtual byte CalculateCheckSum(byte[] cmd, int begin, int end) { return 0; }
        public virtual void CalculateCheckSum(ref byte[] cmd, int begin, int end) { }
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

        public virtual void SetPortName(string _pName)
        {
            PortNameParam = _pName;
        }

        /// <summary>
        /// Forward calibration y = a·x² + b·x + c. With a=0.01, b=1, c=0.5 and x=10 this gives 1 +
        /// 10 + 0.5 = 11.5.
        /// </summary>
        protected virtual float calculateCalubrationY(float _x) { return (float)(K.a * Math.Pow(_x, 2) + K.b * _x + K.c); }

        /// <summary>
        /// Adds only the fixed offset input_c; with input_c 0.5, an input of -12.3 gives -11.8.
        /// </summary>
        protected virtual float calculateCalubrationInput(float _x)
        {
            return _x + K.input_c;
        }

        /// <summary>
        /// Inverts calculateCalubrationY. It solves linearly when a is 0; otherwise it tries the
        /// two quadratic roots in order, and the first positive root strictly inside
        /// (MinPowerLimit, MaxPowerLimit) wins, else -99. A negative discriminant makes Math.Sqrt
        /// return NaN, so every comparison fails and the result is -99. Example: a=1, b=0, c=0, y=4
        /// gives d=16, x1=2, x2=-2, so 2 is returned if the limits bracket it.
        /// </summary>
        protected virtual float calculateCalubrationX(float _y)
        {
            float x = 0;
            if (K.a == 0)
            {
                // With the default b=1 and c=0 this returns y unchanged; a b of 0 gives an
                // infinite or NaN result.
                x = (_y - K.c) / K.b;
            }
            else
            {
                float d = K.b * K.b - 4 * K.a * (K.c - _y);
                if (d == 0)
                {
                    // A zero discriminant means one double root, returned without the limit check.
                    x = -K.b / (2 * K.a);
                }
                else
                {
                    float x1 = (float)(-K.b + Math.Sqrt(d)) / (2 * K.a);
                    float x2 = (float)((-K.b - Math.Sqrt(d)) / (2 * K.a));
                    if (x1 > 0 && x1 > PnSnSettings.MinPowerLimit && x1 < PnSnSettings.MaxPowerLimit)
                        x = x1;
                    else if (x2 > 0 && x2 > PnSnSettings.MinPowerLimit && x2 < PnSnSettings.MaxPowerLimit)
                        x = x2;
                    else
                        x = -99;
                }
            }
            return x;
        }

        public virtual bool SetOutPutPowerTarget_MultyChanelMode(float powervalue, UInt16 chanel) { return false;  }
        public virtual bool GetOutPutPowerTarget_MultyChanelMode() { return false;  }
        public virtual bool SetTemperatureSeedLaser(float temperature) { return false; }
        public virtual bool GetAPCUsingCommand() { return false; }
        public virtual bool GetTemperatureSeedLaser() { return false; }
        public virtual bool RestoreFactorySettings() { return false; }
        public virtual bool SetDeviceWorkMode2(string mode) { return false; }
        public virtual bool SetOutPutPowerTarget2(float powervalue) { return false; }
        public virtual bool SetACCPumpCurrent2(float currentvalue) { return false; }

        /// <summary>
        /// Example: 10 dBm gives 10 mW, and 0 dBm gives 1 mW.
        /// </summary>
        public virtual float Convert_dBm_To_mW(float dBm) { return (float)Math.Pow(10, dBm / 10); }
        /// <summary>
        /// Inverse of the above; 0 mW gives negative infinity and a negative input gives NaN.
        /// </summary>
        public virtual float Convert_mW_To_dBm(float mW) { return (float)10 * (float)Math.Log10(mW); }


        #region COM PORT METHODS
        /// <summary>
        /// Returns true only when an open port was closed. It returns false when there was nothing
        /// to close or Close threw.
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
                    return false;
                }

            }
            return false;
        }
        /// <summary>
        /// Any write failure, including a timeout, is reported as false instead of being thrown.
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
        /// Succeeds only if one Read call fills the whole buffer; a partial read, a timeout or any
        /// other exception yields false.
        /// </summary>
        protected virtual bool ReadFromSerial(ref byte[] answer)
        {
            try
            {

                if (EdfaSerialPort.Read(answer, 0, answer.Length) == answer.Length)
                    return true;
                else
                    return false;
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
        /// Returns true only when the write succeeded and the read filled the array sized from
        /// BytesToRead after the wait. That size is taken at read time, so the response can be
        /// empty, and callers check its length themselves.
        /// </summary>
        protected virtual bool SendCommand(byte[] command, ref byte[] response)
        {
            lock (_portLock)
            {
                if (!IsConnected) return false;
                // Without this, stale bytes from an earlier exchange would be counted in
                // BytesToRead and read as part of this reply.
                EdfaSerialPort.DiscardInBuffer();
                EdfaSerialPort.DiscardOutBuffer();
                if (IsConnected && WriteToSerial(command))
                {
                    // Gives the device time to answer; BytesToRead is sampled only once, after
                    // this wait.
                    Thread.Sleep(sleeptime);
                    response = new byte[EdfaSerialPort.BytesToRead];
                    return ReadFromSerial(ref response);
                }
            }
            return false;
        }
        /// <summary>
        /// Decodes 16-bit words with the first byte as the high byte (on a little-endian host) into
        /// a fixed 100-entry array. Unused entries stay 0, lastbyte is exclusive and the range may
        /// hold at most 100 words. Bytes 0x01 0x2C decode to 300.
        /// </summary>
        protected virtual UInt32[] ConvertToUint(byte[] resp, int startbyte, int lastbyte)
        {
            UInt32[] result = new UInt32[100];
            int j = 0;
            for (int i = startbyte; i < lastbyte; i += 2)
            {
                byte[] tmp = new byte[4] { resp[i + 1], resp[i], 0, 0 };
                result[j] = BitConverter.ToUInt32(tmp, 0);
                j++;
            }
            return result;
        }
        /// <summary>
        /// Same layout as ConvertToUint but sign-extended through Int16, so 0xFF 0xFE decodes to
        /// -2.
        /// </summary>
        protected virtual int[] ConvertToInt(byte[] resp, int startbyte, int lastbyte)
        {
            int[] result = new int[100];
            int j = 0;
            for (int i = startbyte; i < lastbyte; i += 2)
            {
                byte[] tmp = new byte[2] { resp[i + 1], resp[i] };
                result[j] = BitConverter.ToInt16(tmp, 0);
                j++;
            }
            return result;
        }
        /// <summary>
        /// Reads 4-byte values with the first byte most significant, stepping by 4; 0x00 0x00 0x01
        /// 0x00 decodes to 256.
        /// </summary>
        protected virtual int[] ConvertToInt4Bytes(byte[] resp, int startbyte, int lastbyte)
        {
            int[] result = new int[100];
            int j = 0;
            for (int i = startbyte; i < lastbyte; i += 4)
            {
                byte[] tmp = new byte[4] { resp[i + 3], resp[i + 2], resp[i + 1], resp[i] };
                result[j] = BitConverter.ToInt32(tmp, 0);
                j++;
            }
            return result;
        }
        #endregion
        #region DIAGNOSTIC METHODS
        /// <summary>
        /// Prints "Command " or "Answer " followed by the bytes as dash-separated hex, e.g.
        /// "Command AA-55-D1". A null array prints NULL.
        /// </summary>
        protected virtual void PrintBytesAsString(bool flag, byte[] command)
        {
            if(command == null) 
            {
                Console.WriteLine("NULL");
                return;
            }

            string cmdOrResp;
        
            if (flag)
                cmdOrResp = "Command ";
            else
                cmdOrResp = "Answer ";


            string byte_str = BitConverter.ToString(command);
            Console.WriteLine(cmdOrResp + byte_str);

        }
        #endregion

        #region CALIBRATION
        /// <summary>
        /// Overwrites the static coefficients for every instance at once; input_c keeps its value.
        /// </summary>
        public static void SetCalibration(float _a, float _b, float _c)
        {
            K.a = _a;
            K.b = _b;
            K.c = _c;
        }

        /// <summary>
        /// If the XML set cannot be loaded, K and PnSnSettings keep their current values. Otherwise
        /// both are passed by reference to LoadCalibration with the device type and serial number.
        /// </summary>
        public virtual void SetCalibration(string deviceType, string SN)
        {
            if (XmlCalibrationSet.LoadXml() == false)
            {
                return;
            }
            
            XmlCalibrationSet.LoadCalibration(ref PnSnSettings, ref K, deviceType, SN);
        }

        #endregion

        /// <summary>
        /// Maps a model string to its driver. EDFA-L and EDFA-N share one class, as do EDFA-M and
        /// EDFA-PM, and the model string passed in tells them apart. Any other string, including
        /// one in different case, returns null, so callers must check the result.
        /// </summary>
        public static BaseAmplifier CreateAmplifier(string model)
        {
            if (model == "EDFA-L")
                return new Amplifier_L("EDFA-L");
            if(model == "EDFA-N")
                return new Amplifier_L("EDFA-N");
            if (model == "EDFA-H")
                return new Amplifier_H();
            if (model == "EDFA-C")
                return new Amplifier_C();
            if (model == "EDFA-M")
                return new Amplifier_M();
            if (model == "EDFA-PM")
                return new Amplifier_M("EDFA-PM");
            if (model == "EDFA-SP")
                return new Amplifier_SP();
            else
                return null;
        }
    }
}
