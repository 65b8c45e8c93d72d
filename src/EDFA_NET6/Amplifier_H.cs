/*
 * Drives a second vendor's amplifier at 115200 baud. Every command is sent as the fixed
 * StartAdress prefix followed by a body whose first byte counts the bytes before a trailing
 * one-byte checksum. Queries read 16-bit values, low byte first, from fixed reply offsets, mostly
 * in tenths. Writes and mode changes count as done when the reply starts with the two bytes
 * IsCorrectAnswer checks. GetSerialNumber sets the power and current limits from the digits in the
 * model string, while the status and settings queries fill DeviceStatus or PnSnSettings.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;

namespace EDFA_NET6
{
    class Amplifier_H : EDFA_LP.BaseAmplifier
    {
        #region Инициализация COMM-порта
        /// <summary>
        /// Port settings are 115200 baud, 8 data bits, no parity, one stop bit and 300 ms timeouts.
        /// StartAdress goes in front of every body and is never part of the checksum.
        /// </summary>
        private int BaudRateParam = 115200;  
        private int DataBitsParam = 8;
        private Parity ParutyParam=Parity.None;
        private StopBits StopBitsParam = StopBits.One;
        private int ReadTimeoutParam = 300;
        private int WriteTimeoutParam = 300;
        private readonly byte[] StartAdress =new byte[] {0x57, 0x53, 0x45, 0x59, 0x41 };  
        #endregion

        /// <summary>
        /// Returns IsOpen, which is false, when Open throws; on success both buffers are cleared so
        /// old bytes are not read as a reply.
        /// </summary>
        public override bool Connect()     // метод работы с COMM-портом ( открыть/закрыть/проверить )открыть
        {
            EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
            EdfaSerialPort.WriteTimeout = WriteTimeoutParam;          
            try
            {
                EdfaSerialPort.Open();
            }
            catch(Exception)
            {
                return EdfaSerialPort.IsOpen;
            }           
            EdfaSerialPort.DiscardInBuffer();
            EdfaSerialPort.DiscardOutBuffer();            
            return EdfaSerialPort.IsOpen;
        }
        public override bool GetSerialNumber()
        {
            byte[] _command = null;
            byte[] _answer = null;
            // The body checksum is precomputed as 04 + 01 = 05; the same rule gives 04 for the
            // status body and 12 for the settings body.
            byte[] _body = new byte[] { 0x04, 0x01,0x00, 00, 00, 05 };
            _command = StartAdress.Concat(_body).ToArray();
            // This default stays if the query fails or the model holds no two-digit power.
            PnSnSettings.MaxPowerLimit = 33.2F;
            ASCIIEncoding _encoder = new ASCIIEncoding();
            if (SendCommand(_command, ref _answer))
            {
                if (_answer.Length < 27) { return false; }
                // The reply holds the 11-character model at bytes 7 to 17 and the 8-character
                // serial at bytes 19 to 26.
                PnSnSettings.Sn = _encoder.GetString(_answer, 19, 8);
                PnSnSettings.Pn = _encoder.GetString(_answer, 7, 11);
                char[] ss = PnSnSettings.Pn.ToArray();
                char[] _strdata = new char[2];                
                // Keeps the last pair of adjacent digits in the model, so a model containing "37"
                // yields 37. With no such pair the array holds two null characters, the parse
                // fails and MaxPowerLimit keeps the default above.
                for (int i =0; i < ss.Length - 1; i++) if (char.IsDigit(ss[i]) && char.IsDigit(ss[i + 1])) { _strdata[0] = ss[i]; _strdata[1] = ss[i + 1]; }                                
                string _result = new String(_strdata);
                // если не удалось разобрать данные о модели - возвращаем false, прерываем опрос
                if (!float.TryParse(_result,out float _power)) return false;                
                // A parsed value above 34 selects the 37.5 limit and renames the model; anything
                // else gets 33.5. The power and current ranges below are fixed for all models.
                if (_power > 34) { PnSnSettings.MaxPowerLimit = 37.5F; PnSnSettings.Pn = "EYDFA-37dBm"; }
                else
                PnSnSettings.MaxPowerLimit = 33.5F;
                PnSnSettings.MinPowerLimit = 20.0F;
                PnSnSettings.MinCurrentLimit = 1700.0F;
                PnSnSettings.MaxCurrentLimit = 8500.0F;                
                return true;
            }            
            return false;            
        }
        /// <summary>
        /// Reads eight 16-bit values from reply bytes 7 to 22, low byte first; the four-byte buffer
        /// is zero-padded, but ToInt16 uses only its first two bytes.
        /// </summary>
        public override bool GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {                       
            byte[] _command = null;
            byte[] _answer = null;
            byte[] _body = new byte[] { 0x04, 0x00, 0x00, 00, 00, 04 };
            _command = StartAdress.Concat(_body).ToArray();
            status = new EDFA_LP.DeviceStatus();
            int []_rawarray = new int[8];            
            if (SendCommand(_command, ref _answer))
            {
                if (_answer.Length < 23) return false;                
                int _index = 0;
                for (int i = 7; i < 23; i = i + 2)
                {
                    byte[] _tmp = new byte[4] {_answer[i], _answer[i+1],0x00,0x00};
                    _rawarray[_index] = BitConverter.ToInt16(_tmp,0);
                    _index++;
                }
                // Powers and temperatures are in tenths: bytes 2C 01 give 300, so 30.0. Raw values
                // below -90 for output power, second pump current and preamplifier power are
                // reported as 0.
                status.InputPower = _rawarray[0] / 10.0f;
                if (_rawarray[1] < -90) status.OutputPower = 0;
                else status.OutputPower = _rawarray[1] / 10.0f;
                status.PumpCurrent = _rawarray[2];
                status.PumpTECCurrent = _rawarray[3];
                status.PumpTemperature = _rawarray[4] / 10.0f;
                if (_rawarray[5] < -90) status.Pump2Current = 0;
                else status.Pump2Current = _rawarray[5];
                status.CoreTemperature = _rawarray[6] / 10.0f;
                if (_rawarray[7] < -90) status.OutputPower980Preamplifier = 0;
                else status.OutputPower980Preamplifier = _rawarray[7] / 10.0f;
                return true;
            }
            return false;
        }
        /// <summary>
        /// The four targets are zeroed first, so a failed query leaves zeros rather than values
        /// from an earlier device.
        /// </summary>
        public override bool GetDeviceSettings()
        {        
            PnSnSettings.OutPutPumpCurrentACC = 0;
            PnSnSettings.OutPutPowerTarget = 0;
            PnSnSettings.SubDmb = 0;
            PnSnSettings.PowerThresholPumpModeSetting = 0;
            byte[] _command = null;
            byte[] _answer = null;
            byte[] _body = new byte[] { 0x04, 0x08, 0x00, 00, 00, 12 };
            _command = StartAdress.Concat(_body).ToArray();
            int[] _rawarray = new int[8];
            if (SendCommand(_command, ref _answer))
            {
                if (_answer.Length == 0) return false;
                int _index = 0;
                // i runs 7, 9, ..., 17, giving six values from bytes 7 to 18.
                for (int i = 7; i < 18; i = i + 2)
                {
                    byte[] _tmp = new byte[2] { _answer[i], _answer[i + 1] };
                    _rawarray[_index] = BitConverter.ToInt16(_tmp, 0);
                    _index++;
                }
                // Mode 0 is APC and 1 is ACC; any other value leaves WorkMode unchanged.
                if (_rawarray[0] == 0x00) PnSnSettings.WorkMode = "APC";
                if (_rawarray[0] == 0x01) PnSnSettings.WorkMode = "ACC";
                PnSnSettings.PowerThresholPumpModeSetting = _rawarray[1] / 10.0f;
                PnSnSettings.OutPutPowerTarget = _rawarray[2] / 10.0f;
                PnSnSettings.OutPutPumpCurrentACC = _rawarray[3];
                PnSnSettings.SubDmb = _rawarray[5] / 10.0f;
                return true;    
            }
            return false;           
        }
        /// <summary>
        /// Checksums are precomputed: 04 + 09 = 13 for APC, and the extra 01 makes 14 for ACC. Any
        /// other string, or a failed send, returns false.
        /// </summary>
        public override bool SetDeviceWorkMode(string mode)
        {
            byte[] _body = null;
            byte[] _command = null;
            byte[] _answer = null;
            if (mode == "APC")
            {
                _body = new byte[] { 0x04, 0x09, 0x00, 00, 00, 13 };
                _command = StartAdress.Concat(_body).ToArray();
                if (SendCommand(_command, ref _answer)) return IsCorrectAnswer(_answer);               
            }
            if (mode == "ACC")
            {
                _body = new byte[] { 0x04, 0x09, 0x00, 01, 00, 14 };
                _command = StartAdress.Concat(_body).ToArray();
                if (SendCommand(_command, ref _answer)) return IsCorrectAnswer(_answer);
            }
            return false;            
        }
        public override bool LockSettings()
        {
            byte[] _command = null;
            byte[] _answer = null;
            // The last byte is the wrapped body sum: 06 + 07 + 57 + 53 + 45 + 45 = 321, and 321 -
            // 256 = 65 = 0x41.
            byte[] _body = new byte[] { 0x06, 0x07, 0x00, 0x57, 0x53, 0x45, 0x45, 0x41 };
            _command = StartAdress.Concat(_body).ToArray();
            if (SendCommand(_command, ref _answer)) return IsCorrectAnswer(_answer);
            return false;            
        }
        /// <summary>
        /// Sends power in tenths as the low two bytes of a 32-bit value: 30.5 gives 305 = 31 01,
        /// and 04 + 09 + 02 + 31 + 01 sums to 0x41.
        /// </summary>
        public override bool SetOutPutPowerTarget(float powervalue)
        {
            byte[] _command = null;
            byte[] _answer = null;
           
            byte[] param = BitConverter.GetBytes((uint)(powervalue*10));            
            byte[] tmp = new byte[] { 0x04, 0x09, 0x02,  param[0], param[1], 0x00 };
            // The checksum slot is the body's last byte, so the sum covers every byte before it.
            tmp[tmp.Length - 1] = CalculateCheckSum(tmp, 0, tmp.Length-1);
            _command = StartAdress.Concat(tmp).ToArray();

            if (SendCommand(_command, ref _answer) && IsCorrectAnswer(_answer)) return true;
            return false;
        }
        /// <summary>
        /// The current is truncated to a whole number before sending: 2000.7 gives 2000 = D0 07,
        /// and 04 + 09 + 03 + D0 + 07 = 231 = 0xE7.
        /// </summary>
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            byte[] _param = BitConverter.GetBytes((uint)currentvalue);            
            byte[] _tmp = new byte[] { 0x04, 0x09, 0x03, _param[0], _param[1], 0x00 };
            _tmp[_tmp.Length - 1] = CalculateCheckSum(_tmp, 0, (_tmp.Length-1));
            byte[] _command=null;
            byte[] _answer=null;
            _command = StartAdress.Concat(_tmp).ToArray();
            if (SendCommand(_command, ref _answer) && IsCorrectAnswer(_answer)) return true;
            return false;
        }
        /// <summary>
        /// Pump on and off succeed on any reply, because IsCorrectAnswer is not applied. The last
        /// body byte is the checksum: 03 + 1E + 46 = 0x67, and 4E gives 0x6F for SetPumpON.
        /// </summary>
        public override bool SetPumpOFF()    // метод для установки выньки
        {
            byte[] _command = null;
            byte[] _answer = null;
            byte[] _body = new byte[] { 0x03, 0x1E, 0x00, 0x46, 0x67 };

            _command = StartAdress.Concat(_body).ToArray();
            if (SendCommand(_command, ref _answer)) return true;
            return false;
        }
        public override bool SetPumpON()    // метод для установки входа
        {
            byte[] _command = null;
            byte[] _answer = null;
            byte[] _body = new byte[] { 0x03, 0x1E, 0x00, 0x4E, 0x6F };
            _command = StartAdress.Concat(_body).ToArray();
            if (SendCommand(_command, ref _answer)) return true;
            return false;
        }
        /// <summary>
        /// Adds the bytes in [begin, end) using byte arithmetic, so the sum wraps modulo 256.
        /// </summary>
        public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte b = 0;
            for (int i = begin; i < end; i++) b = (byte)(b + cmd[i]);
            return b;
        }
        /// <summary>
        /// Infers pump state from the preamplifier output, where above 0.1 means on, and returns
        /// true either way. A failed status query returns false and leaves PumpState as it was.
        /// </summary>
        public override bool GetPumpStatus()
        {
             EDFA_LP.DeviceStatus _status = new EDFA_LP.DeviceStatus();
            if (GetDeviceStatus(out _status))
            {
                if (_status.OutputPower980Preamplifier > 0.1f) { PnSnSettings.PumpState = true; return true; }    // если выходная мощность имеет значение больше 0.1, то накачка запущена
                else { PnSnSettings.PumpState = false; return true; } // если выходная мощность имеет значение меньше 0.1, то накачка выключена
            }
            return false;
        }
        /// <summary>
        /// Looks only at the first two bytes; a reply shorter than two bytes fails.
        /// </summary>
        private bool IsCorrectAnswer(byte[] _answer)    // метод для провеки ответа от атттенюатора
        {
            if (_answer.Length < 2) { return false; }   // если нет ответа 
            if (_answer[0] == 0x4F && _answer[1] == 0x4B) return true; // если ответ есть и он содержит значения OK
            else return false;  // если ответ содержит некоррректные данные
        }        
    }           
}
