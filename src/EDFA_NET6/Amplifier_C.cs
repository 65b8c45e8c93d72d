/*
 * Drives one vendor's fibre amplifier over a serial port with frames that start AA 55, then carry
 * a command byte, a payload-length byte, the payload and a two-byte sum of that payload.
 * GetSerialNumber must run first. It fills PnSnSettings and the EdfaUnits factors that every later
 * power or current conversion multiplies or divides by, and GetDeviceSettings enforces that order.
 * Queries fill PnSnSettings or a DeviceStatus from fixed reply offsets. Most writes count as done
 * only when IsCorrectAnswer finds zeros in reply bytes 4 to 6. The shared sleeptime is raised
 * around slow commands and set back to 200.
 */
using System;
using System.Linq;
using System.Text;
using System.IO.Ports;
using System.Threading;

namespace EDFA_NET6
{
    // есть команда сброса до заводских настроек

    class Amplifier_C : EDFA_LP.BaseAmplifier
    {
        #region Инициализация COMM-порта
        /// <summary>
        /// Port settings are 9600 baud, 8 data bits, no parity and one stop bit, with 200 ms read
        /// and write timeouts; Connect builds a new SerialPort from them on every call.
        /// </summary>
        private int BaudRateParam = 9600;  
        private int DataBitsParam = 8;
        private Parity ParutyParam=Parity.None;
        private StopBits StopBitsParam = StopBits.One;
        private int ReadTimeoutParam = 200;
        private int WriteTimeoutParam = 200;
        #endregion

        /// <summary>
        /// Returns false without rethrowing when Open throws, since IsOpen is then still false.
        /// sleeptime is set to 200 here so each connection starts with the short value.
        /// </summary>
        public override bool Connect()
        {
            EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam, ParutyParam, DataBitsParam, StopBitsParam);
            EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
            EdfaSerialPort.WriteTimeout = WriteTimeoutParam;

            sleeptime = 200;
            try
            {
                EdfaSerialPort.Open();
            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }
            // Leftover bytes in both buffers are dropped so the first reply read after connecting
            // is not mixed with earlier traffic.
            EdfaSerialPort.DiscardInBuffer();
            EdfaSerialPort.DiscardOutBuffer();

            return EdfaSerialPort.IsOpen;
        }

        /// <summary>
        /// Succeeds on any non-empty reply; the reply bytes are neither decoded nor stored.
        /// </summary>
        public override bool GetTemperatureSeedLaser()

        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] {0xAA, 0x55, 0xC7, 00, 00, 00 };     // полная команда со стартовыми адресами

            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Like GetTemperatureSeedLaser, this reports only whether the C5 query got a non-empty
        /// reply.
        /// </summary>
        public override bool GetAPCUsingCommand()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC5, 00, 00, 00 };     // полная команда со стартовыми адресами
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Unlike the other queries, success here also needs IsCorrectAnswer, so the reply must
        /// hold zeros in bytes 4 to 6.
        /// </summary>
        public override bool GetOutPutPowerTarget_MultyChanelMode()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC4, 00, 00, 00 };     // полная команда со стартовыми адресами
            if (SendCommand(_cmd, ref _answer) && IsCorrectAnswer(ref _cmd, ref _answer))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds a frame with payload length 1 and appends the payload sum. With useapc true the
        /// payload 01 gives checksum 01 00, so AA 55 C5 01 01 01 00 is sent.
        /// </summary>
        private bool APCUsingCommand(bool useapc=false)
        {
            byte _param;
            if (useapc) _param = 0x01; else _param = 0x00;    // true - игнорирование уровня входного сигнала
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC5, 01, _param };     // полная команда со стартовыми адресами
            byte[] _msg = _cmd.Concat(CalculateCheckSum(_cmd, 4, _cmd.Length)).ToArray();
            if (SendCommand(_msg, ref _answer) && IsCorrectAnswer(ref _msg, ref _answer))
            {
                return true;
            }
            return false;
        }
        private bool GetDefinitionWorkingStatus()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xD2, 00, 00, 00 };     // полная команда со стартовыми адресами            
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
            }
            return false;
        }
        /// <summary>
        /// Order matters: GetSerialNumber sets Pn and the unit factors, GetWorkMode then overwrites
        /// WorkMode from the A2 reply, and GetCurrentTarget reads WorkMode, Pn and the factors to
        /// scale the stored target. Any failing step stops the sequence and returns false, keeping
        /// what earlier steps stored.
        /// </summary>
        public override bool GetDeviceSettings() 
        {
            if (!GetSerialNumber()) return false;
            if (!GetWorkMode()) return false;
            if (!GetCurrentTarget()) return false;
            // MinPowerLimit is reset to -100 before the model checks, so only an "EDFA-0dBm" Pn
            // raises it to -20; a Pn matching none of the names leaves MaxPowerLimit at its
            // previous value.
            PnSnSettings.MinPowerLimit = -100;
            PnSnSettings.MinCurrentLimit = 0;  
            if (PnSnSettings.Pn == "EDFA-20dBm") PnSnSettings.MaxPowerLimit = 20;   // if bug occurs insert new value for Pn
            if (PnSnSettings.Pn == "EDFA-17dBm") PnSnSettings.MaxPowerLimit = 17;
            if (PnSnSettings.Pn == "EYDFA-33dBm") PnSnSettings.MaxPowerLimit = 33;
            if (PnSnSettings.Pn == "EDFA-0dBm") PnSnSettings.MinPowerLimit = -20;
            return true;
        }
        /// <summary>
        /// Needs at least 16 reply bytes. Byte 4 sets PumpState, with zero meaning off, byte 5 is
        /// the alarm bit mask, and the bytes from 6 onward are read as 16-bit values, low byte
        /// first.
        /// </summary>
        public override bool GetDeviceStatus(out EDFA_LP.DeviceStatus status)
        {
            byte[] _answer = null;            
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xD3, 00, 00, 00 };     // полная команда со стартовыми адресами   
            status = new EDFA_LP.DeviceStatus();
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length < 16) return false;    // если нет ответа от усилителя               
                if (_answer[4] == 0x00) PnSnSettings.PumpState = false; else PnSnSettings.PumpState = true;
                // The "EYDFA-33dBm" unit reports five words from bytes 6 to 15: module temperature,
                // both pump currents, input power in µW (1000 gives 0 dBm) and output power in mW.
                if (PnSnSettings.Pn == "EYDFA-33dBm")
                {
                    int[] _raw33 = ConvertToInt(_answer, 6, 16);
                    status.CoreTemperature = (_raw33[0] - 27315) / 100f;
                    status.PumpCurrent = _raw33[1];
                    status.Pump2Current = _raw33[2];
                    status.InputPower = (float)(Math.Round(ConvertmWtoDbm(_raw33[3] / 1000f), 2));
                    status.OutputPower = _raw33[4];
                    status.SytemAlarm = _answer[5];
                    status.SytemAlarmMessage = GetAlarmMessage(_answer[5]);
                    return true;
                }
                // ConvertToInt steps i = 6, 8, 10, 12, 14, so five values fill _rawstatus[0..4]
                // and the other slots of its 50 stay 0.
                int[] _rawstatus = ConvertToInt(_answer, 6, 15);
                status.SytemAlarm = _answer[5];
                status.SytemAlarmMessage = GetAlarmMessage(_answer[5]);
                // Temperatures arrive in hundredths of a kelvin: a raw 29815 gives (29815 - 27315)
                // / 100 = 25.0 °C. Input power is in hundredths, so a raw 350 gives 3.5.
                status.CoreTemperature = (_rawstatus[0] - 27315) / 100.0f; 
                status.InputPower = _rawstatus[1] / 100.0f; 
                status.PumpCurrent = _rawstatus[2];
                status.PumpTemperature = (_rawstatus[3] - 27315) / 100.0f; 
                return true;
            }
            return false;
        }
        /// <summary>
        /// PumpState is updated as a side effect of GetDeviceStatus and the returned status is
        /// discarded; true only means the device answered with a full frame.
        /// </summary>
        public override bool GetPumpStatus()
        {
            if (GetDeviceStatus(out _)) { return true; }    // если статус был опрошен и усилитель ответил
            return false;    
        }
        /// <summary>
        /// Reply byte 4 equal to 0 means APC and any other value ACC; the result goes straight into
        /// PnSnSettings.WorkMode.
        /// </summary>
        private bool GetWorkMode()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xA2, 00, 00, 00 };     // полная команда со стартовыми адресами
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
                if (_answer[4] == 0x00) PnSnSettings.WorkMode = "APC"; else PnSnSettings.WorkMode = "ACC";
                return true;
            }
            return false;
        }
        /// <summary>
        /// Reads the D1 reply up to byte 27. Bytes 12 to 20 are serial digits, 21 the unit code, 22
        /// and 23 the maximum current (low byte first), 24 the work mode and 27 the output
        /// coefficient.
        /// </summary>
        public override bool GetSerialNumber()
        {
            byte[] _reg = new byte[] { 0xAA, 0x55, 0xD1, 00, 00, 00 }; // команда статуса устройства
            byte[] _answer = null;     //  команды и ответа устройства
            int[] _sn = new int[9];            
            if (SendCommand(_reg, ref _answer)) // если ответ есть, записываем его в параметры усилителя
            {
                if (_answer.Length < 28) { return false; }
                for (int i = 0; i < 9; i++)
                {
                    // Each byte becomes its decimal value and the nine are joined without
                    // separators, so bytes 1, 2, 10 start the string "1210"; the serial length
                    // therefore varies with the byte values.
                    _sn[i] = BitConverter.ToInt16(new byte[2] { _answer[12 + i], 0x00 }, 0);
                }
                int _maxCurrent = BitConverter.ToUInt16(new byte[2] { _answer[22], _answer[23] }, 0);
                PnSnSettings.Sn = string.Join(string.Empty, _sn);
                PnSnSettings.MaxCurrentLimit = _maxCurrent;                
                int _wk = _answer[24];  //APC=1  ACC=2              
                int _Tpower = _answer[21];  // W=0  mW=1  uW=2 nW=3
                EdfaUnits.OutputCoefficient = _answer[27];
                // Only the factor for the reported mode is updated from the unit code; the other
                // keeps its previous value, which is 1 from the EdfaUnits initializer on first
                // use. Unit code 3 or any unlisted code also leaves the factor unchanged.
                switch (_wk)
                {
                    case 1:
                        PnSnSettings.WorkMode = "APC";
                        {
                            switch (_Tpower)
                            {
                                case 0x00: EdfaUnits.PowerUnitsMultiplier = 1f; break;
                                case 0x01: EdfaUnits.PowerUnitsMultiplier = 1000f; break;
                                case 0x02: EdfaUnits.PowerUnitsMultiplier = 0.001f; break;
                                case 0x03: break;
                            }
                            // The model is picked from the scaled maximum: unit code 0 and a
                            // maximum of 500 give 500 * 1 = 500, so Pn becomes "EDFA-17dBm"; an
                            // unmatched value gives plain "EDFA".
                            int _max = (int)(_maxCurrent * EdfaUnits.PowerUnitsMultiplier);
                            switch (_max)
                            {
                                case 1: PnSnSettings.Pn = "EDFA-0dBm"; break;  // value obtained experimentaly
                                case 500: PnSnSettings.Pn = "EDFA-17dBm"; break;  // value obtained experimentaly
                                case 100: PnSnSettings.Pn = "EDFA-20dBm"; break;  // value obtained experimentaly
                                default: PnSnSettings.Pn = "EDFA"; break; // value obtained experimentaly
                            }
                        }
                        break;
                    case 2:
                        PnSnSettings.WorkMode = "ACC";
                        {
                            switch (_Tpower)
                            {
                                case 0x00: EdfaUnits.CurrentUnitsMultiplier = 1f; break;
                                case 0x01: EdfaUnits.CurrentUnitsMultiplier = 1000f; break;
                                case 0x02: EdfaUnits.CurrentUnitsMultiplier = 0.001f; break;
                            }
                            // In ACC mode a scaled maximum of 2000 marks the "EYDFA-33dBm" model
                            // and raises MaxCurrentLimit, just set from the reply, to 2100.
                            int _max = (int)(_maxCurrent * EdfaUnits.CurrentUnitsMultiplier);
                            switch (_max)
                            {
                                case 220: PnSnSettings.Pn = "EDFA-0dBm";  break;  // value obtained experimentaly
                                case 550: PnSnSettings.Pn = "EDFA-17dBm";  break;  // value obtained experimentaly
                                case 1000: PnSnSettings.Pn = "EDFA-20dBm"; break;  // value obtained experimentaly
                                case 2000: PnSnSettings.Pn = "EYDFA-33dBm"; PnSnSettings.MaxCurrentLimit = 2100f; break;  // value obtained experimentaly                                
                                default: PnSnSettings.Pn = "EDFA"; break; // value obtained experimentaly
                            }
                        }
                        break;
                }                
                return true;
            }
            return false;  // вернули от усилителя некорректный ответ(пусто)              
        }
        /// <summary>
        /// Scales the requested current into device units as currentvalue / CurrentUnitsMultiplier
        /// * OutputCoefficient, then truncates it to 16 bits. For example, 500 with factor 1 and
        /// coefficient 10 gives 5000 = 0x1388, which is sent as 88 13 with checksum 9B 00.
        /// </summary>
        public override bool SetACCPumpCurrent(float currentvalue)
        {
            byte[] _answer = null;
            float vala= currentvalue / EdfaUnits.CurrentUnitsMultiplier * EdfaUnits.OutputCoefficient;
            // The "EYDFA-33dBm" model uses a linear mapping instead, (current - 68.618) / 1.2406:
            // 1000 gives 750.75, truncated to 750, which GetCurrentTarget maps back to 999.
            if (PnSnSettings.Pn == "EYDFA-33dBm") { vala =(float)( (currentvalue-68.618)/1.2406); };            
            byte[] _param = BitConverter.GetBytes((short)(vala));            
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC3, 02, _param[0], _param[1] };
            byte[] _msg = _cmd.Concat(CalculateCheckSum(_cmd, 4, _cmd.Length)).ToArray();
            if (SendCommand(_msg, ref _answer) && IsCorrectAnswer(ref _msg, ref _answer))
            {
                    // The requested value is stored, not the truncated one that was sent, and the
                    // 200 ms pause runs only after an acknowledged write.
                    PnSnSettings.OutPutPumpCurrentACC = currentvalue;
                    Thread.Sleep(200);
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Must run after GetSerialNumber and GetWorkMode, since the scaling depends on WorkMode,
        /// Pn and EdfaUnits. Reply bytes 4 and 5 hold the target, low byte first. If WorkMode is
        /// neither mode, nothing is stored but true is still returned.
        /// </summary>
        private bool GetCurrentTarget()
        {
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC3, 00, 00, 00 };     // полная команда со стартовыми адресами
            byte[] _answer = null;     //  команды и ответа устройства                
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) return false;
                byte[] _ans = new byte[] { _answer[4], _answer[5] };
                if (PnSnSettings.WorkMode == "ACC") 
                {
                    if (PnSnSettings.Pn == "EYDFA-33dBm")  PnSnSettings.OutPutPumpCurrentACC =(float) Math.Round(BitConverter.ToInt16(_ans, 0) * 1.2406f +68.618f);
                    else PnSnSettings.OutPutPumpCurrentACC = (float)Math.Round(BitConverter.ToInt16(_ans, 0) / EdfaUnits.OutputCoefficient * EdfaUnits.CurrentUnitsMultiplier);
                }
                // In APC mode the raw value is divided by OutputCoefficient and converted to a
                // whole number of dBm: raw 1000 with coefficient 100 and factor 1 gives 10 mW, so
                // 10 dBm.
                if (PnSnSettings.WorkMode == "APC") PnSnSettings.OutPutPowerTarget = (float)Math.Round(ConvertmWtoDbm(BitConverter.ToUInt16(_ans, 0) / EdfaUnits.OutputCoefficient));
                return true;
            }
            return false;
        } 
        /// <summary>
        /// Both frames already include the checksum: payload 00 or 01 is followed by its sum, 00 00
        /// or 01 00. Any other mode string returns false without sending.
        /// </summary>
        public override bool SetDeviceWorkMode(string mode)
        {
            byte[] _reg;
            switch (mode)
            {
                case "APC": _reg = new byte[] { 0xAA, 0x55, 0xA2, 0x01, 0x00, 0x00, 0x00 }; break;

                case "ACC": _reg = new byte[] { 0xAA, 0x55, 0xA2, 0x01, 0x01, 0x01, 0x00 }; break;
                default:return false;
            }            
            byte[] _answer = null;     //  команды и ответа устройства            
            if (SendCommand(_reg, ref _answer))
            {
                if (_answer.Length == 0) return false;
                return IsCorrectAnswer(ref _reg, ref _answer);
            }
            return false;
        }
        /// <summary>
        /// Converts °C to hundredths of a kelvin: 25 °C gives (273.15 + 25) * 100 = 29815, sent low
        /// byte first. The 16-bit range holds temperatures up to about 54.5 °C.
        /// </summary>
        public override bool SetTemperatureSeedLaser(float  temperature)
        {
            byte[] _answer = null;            
            byte[] param = BitConverter.GetBytes((short)((273.15f+temperature) * 100));
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC7, 02, param[0], param[1] };
            byte[] _msg = _cmd.Concat(CalculateCheckSum(_cmd, 4, _cmd.Length)).ToArray();
            if (SendCommand(_msg, ref _answer) && IsCorrectAnswer(ref _msg, ref _answer)) return true;
            return false;
        }
        /// <summary>
        /// Only the low byte of chanel is sent, followed by power in hundredths: 3.5 on channel 2
        /// gives 350 = 5E 01, so payload 02 5E 01 has checksum 61 00.
        /// </summary>
        public override bool SetOutPutPowerTarget_MultyChanelMode(float powervalue, ushort chanel)
        {
            byte[] _answer = null;
            byte[] _param = BitConverter.GetBytes((Int16)(powervalue * 100));
            byte[] _chanel = BitConverter.GetBytes(chanel);
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC4, 0x03, _chanel[0], _param[0], _param[1] };
            byte[] _msg = _cmd.Concat(CalculateCheckSum(_cmd, 4, _cmd.Length)).ToArray();
            if (SendCommand(_msg, ref _answer) && IsCorrectAnswer(ref _msg, ref _answer)) return true;
            return false;
        }
        /// <summary>
        /// Converts dBm to mW, divides by PowerUnitsMultiplier and multiplies by OutputCoefficient;
        /// only the low two bytes of the 32-bit result are sent. For example, 10 dBm with factor 1
        /// and coefficient 100 gives 1000 = E8 03, with checksum EB 00.
        /// </summary>
        public override bool SetOutPutPowerTarget(float powervalue)      // в Дб  !!!!!!
        {
            byte[] _answer = null;
            byte[] param = BitConverter.GetBytes((uint)(ConvertDbmtomW(powervalue) / EdfaUnits.PowerUnitsMultiplier* EdfaUnits.OutputCoefficient)); 
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC3, 02, param[0], param[1] };
            byte[] _msg = _cmd.Concat(CalculateCheckSum(_cmd, 4, _cmd.Length)).ToArray();
            if (SendCommand(_msg, ref _answer) && IsCorrectAnswer(ref _msg, ref _answer))
            {
                PnSnSettings.OutPutPowerTarget = powervalue;
                // The requested dBm value is stored, and the 300 ms wait runs only after an
                // acknowledged write.
                Thread.Sleep(300);
                return true;
            };
            return false;
        }
        /// <summary>
        /// sleeptime is raised to 400 only for this exchange and set back to 200 on both outcomes,
        /// so later commands keep the shorter value. Success also needs IsCorrectAnswer.
        /// </summary>
        public override bool RestoreFactorySettings()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC2, 00, 00, 00 };     // полная команда со стартовыми адресами
            sleeptime = 400;
            if (SendCommand(_cmd, ref _answer))
            {
                sleeptime = 200;
                return IsCorrectAnswer(ref _cmd, ref _answer);
            }
            sleeptime = 200;
            return false;
        }
        /// <summary>
        /// Uses the same 400/200 sleeptime switch as RestoreFactorySettings, but accepts any
        /// successful SendCommand without checking the reply bytes.
        /// </summary>
        public override bool LockSettings()
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xA1, 00, 00, 00 };     // полная команда со стартовыми адресами
            sleeptime = 400;
            if (SendCommand(_cmd, ref _answer))
            {
                sleeptime = 200;
                return true;
            }
            sleeptime = 200;
            return false;
        }
        public override bool SetPumpOFF()    // метод для установки выньки
        {
            byte[] _answer = null;
            // The trailing 00 00 is the checksum of payload 00; SetPumpON sends payload 01 with
            // checksum 01 00.
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC1, 0x01, 0x00, 0x00, 0x00 };
            if (SendCommand(_cmd, ref _answer) && IsCorrectAnswer(ref _cmd, ref _answer))
            {
                return true;
            }
            return false;
        }
        public override bool SetPumpON()     // метод для установки входа
        {
            byte[] _answer = null;
            byte[] _cmd = new byte[] { 0xAA, 0x55, 0xC1, 0x01, 0x01,0x01, 0x00 };
            if (SendCommand(_cmd, ref _answer) && IsCorrectAnswer( ref _cmd, ref _answer))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Sums cmd[begin..end) into 32 bits and returns the low 16 bits as two bytes, low byte
        /// first. Callers pass begin 4 so only the payload is summed. A zero sum returns two zero
        /// bytes, the same as converting 0.
        /// </summary>
        private byte[] CalculateCheckSum(byte[] cmd, int begin, int end)
        {
            byte[] b = new byte[2];
            UInt32 sum = 0;
            for (int i = begin; i < end; i++) sum = sum + cmd[i];            
            if (sum == 0) return b;
            return BitConverter.GetBytes((ushort)sum);
        }
        /// <summary>
        /// Only the reply is inspected: it needs at least seven bytes, with bytes 4, 5 and 6 all
        /// zero.
        /// </summary>
        private   bool IsCorrectAnswer(ref byte[] _cmd, ref byte[] _resp)    // метод для провеки ответа от атттенюатора
        {            
            if (_resp.Length < 7) return false;
            if (_resp[4] == 0 & _resp[5] == 0 & _resp[6] == 0) return true;
            return false;
        }

        /// <summary>
        /// Reads two-byte pairs, low byte first, starting at startbyte for every start index below
        /// lastbyte, into a fixed 50-slot array. With 6 and 15 the pair at bytes 14 and 15 is still
        /// included.
        /// </summary>
        protected override int[] ConvertToInt(byte[] resp, int startbyte, int lastbyte)
        {
            int[] result = new int[50];
            int index = 0;
            byte[] param = new byte[2];
            for (int i = startbyte; i < lastbyte; i = i + 2)
            {
                param[0] = resp[i];
                param[1] = resp[i + 1];
                result[index] = BitConverter.ToInt16(param, 0);
                index++;
            }
            return result;
        }
        /// <summary>
        /// Each set bit of the alarm byte appends one message line: 0x0C gives the input-power and
        /// pump-temperature messages, each followed by a newline, and 0 gives an empty string.
        /// </summary>
        protected  string GetAlarmMessage(byte alarmcode)
        {
            string _result = "";
            if ((alarmcode & 0x01) != 0x00) _result += "Laser temperature abnormal"+Environment.NewLine;
            if ((alarmcode & 0x02) != 0x00) _result += "Laser temperature abnormal" + Environment.NewLine;
            if ((alarmcode & 0x04) != 0x00) _result += "Input power abnormal" + Environment.NewLine;
            if ((alarmcode & 0x08) != 0x00) _result += "Pump temperature abnormal" + Environment.NewLine;
            if ((alarmcode & 0x10) != 0x00) _result += "Pump power of first-satge amplifier abnormal" + Environment.NewLine;
            if ((alarmcode & 0x20) != 0x00) _result += "Seed laser power abnormal" + Environment.NewLine;
            if ((alarmcode & 0x40) != 0x00) _result += "Pump power of second-stage amplifier abnormal" + Environment.NewLine;
            if ((alarmcode & 0x80) != 0x00) _result += "Saving data error" + Environment.NewLine;
            return _result;
        }

        /// <summary>
        /// Scales by PowerUnitsMultiplier before taking 10 * log10, so 100 with factor 1 gives 20
        /// dBm; zero gives negative infinity.
        /// </summary>
        private float ConvertmWtoDbm(float mW)  //Dbm = 10 * log10(Power unit of mW)
        {
            mW *= EdfaUnits.PowerUnitsMultiplier;
            return (float)(10 * Math.Log10(mW));            
        }
        /// <summary>
        /// Inverse of the dBm formula without unit scaling: 20 dBm gives 100 mW, and callers apply
        /// the factors themselves.
        /// </summary>
        private float ConvertDbmtomW(float dbm)  //Power unit of mW = 10^(Dbm / 10)
        {
            return (float)Math.Pow(10.0, dbm / 10.0f);            
        }

        /// <summary>
        /// Паспортные данные о блоке
        /// </summary>
        private struct UnitsSettings
        {            
            public float PowerUnitsMultiplier;   // множитель для преобразования выходной мощности к виду 1103303 .  Значения множителя для разных приборов 5-mW, 1-W, 1-uW ,100mW
            public float CurrentUnitsMultiplier;   // множитель для преобразования выходного тока к виду 1103303 . 100 для моих усилителей .  Значения множителя для разных приборов 1-mW, 1000-A, 0.001-uA ,
            public float OutputCoefficient;   // разрешение по току  или  разрешение по мощности
        }
        /// <summary>
        /// All three factors start at 1, so conversions made before GetSerialNumber leave values
        /// unscaled.
        /// </summary>
        private UnitsSettings EdfaUnits= new UnitsSettings { PowerUnitsMultiplier = 1, CurrentUnitsMultiplier = 1, OutputCoefficient = 1 };
    }
}
