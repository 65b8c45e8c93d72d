/*
 * Drives one amplifier over a serial port by sending fixed binary frames through SendCommand and
 * reading the replies from byte 8 onward. Every frame starts with the same two bytes, and its last
 * byte is a checksum over bytes 2 up to the one before it. Connect must succeed first.
 * GetSerialNumber then fills the serial and device part numbers, and GetDeviceSettings reads the
 * work mode and thresholds into the shared PnSnSettings before choosing control limits from
 * EdfaType and the part number. GetDeviceStatus relies on the work mode stored there, and every
 * setter scales a float to a whole number sent high byte first.
 */
using System;
using System.IO.Ports;
using System.Text;
using EDFA_LP;

namespace EDFA_NET6
{
    /// <summary>
    /// The string passed to the constructor is kept in EdfaType and decides how alarms are reported
    /// and which limits GetDeviceSettings sets; "EDFA-N" and "EDFL" get their own branches and any
    /// other type is handled by part number.
    /// </summary>
    class Amplifier_L : BaseAmplifier //Amplifier v.2N
    {
        /// <summary>
        /// Together these give 9600 baud, 8 data bits and one stop bit; they take effect only when
        /// Connect builds a new SerialPort.
        /// </summary>
        int BaudRateParam = 9600;
        int DataBitsParam = 8;
        StopBits StopBitsParam = StopBits.One;

        /// <summary>
        /// Never assigned in this class, so it keeps the enum default Parity.None, which with the
        /// values above gives 8N1 framing.
        /// </summary>
        Parity ParutyParam;

        /// <summary>
        /// SerialPort timeouts are in milliseconds, so each read or write on the port waits at most
        /// 300 ms before SerialPort throws a TimeoutException.
        /// </summary>
        int ReadTimeoutParam = 300;
        int WriteTimeoutParam = 300;

        string EdfaType;

        /// <summary>
        /// Only stores the type; no port is built or opened until Connect runs.
        /// </summary>
        public Amplifier_L(string type)
        {
            EdfaType = type;
        }

        public override bool Connect()
        {
            // When PortNameParam is null no new port is built, and the SerialPort already held in
            // EdfaSerialPort is the one opened.
            if (PortNameParam != null)
            {
                EdfaSerialPort = new SerialPort(PortNameParam, BaudRateParam,
                                               ParutyParam , DataBitsParam, StopBitsParam);
                EdfaSerialPort.ReadTimeout = ReadTimeoutParam;
                EdfaSerialPort.WriteTimeout = WriteTimeoutParam;
            }

            // A failed Open, such as a busy or absent port, is caught and the method reports the
            // port's IsOpen state, so the failure reaches the caller as a result rather than an
            // exception.
            try
            {
                EdfaSerialPort.Open();
                // TempCurrent is reset to zero only after Open has returned without throwing.
                PnSnSettings.TempCurrent = 0;
            }
            catch (Exception)
            {
                return EdfaSerialPort.IsOpen;
            }
            return EdfaSerialPort.IsOpen;
        }

       /// <summary>
       /// Returns the two's complement of the byte sum over cmd[begin] up to but not including
       /// cmd[end], so the covered bytes plus the result add to zero modulo 256. The byte sum wraps
       /// on overflow. For the serial-number query, bytes 2 to 7 sum to
       /// 0x01+0x02+0x03+0x04+0x0A+0x00 = 0x14, and 0xFF − 0x14 + 1 = 0xEC becomes the last byte. A
       /// zero sum gives 0x100, which the cast turns into 0.
       /// </summary>
       public override byte CalculateCheckSum(byte[] cmd, int begin, int end)
       {
            byte sum = 0;
            for (int i = begin; i < end; i++)
            {
               sum += cmd[i];
            }
           return (byte)((0xff - sum) + 0x01);
       }


		/// <summary>
		/// Sends nothing to the device; it reports true only while connected and after
		/// GetSerialNumber has stored a non-empty serial number.
		/// </summary>
		public override bool LockSettings()/*  C_LOCK   */
		{
			if (IsConnected && PnSnSettings.Sn != "")
			{
				return true;
			}
			else
			{
				return false;
			}
		}


			/********************** Device Information ***********************/

		public override bool GetSerialNumber()/*  Q_SN  */
		{
		   byte[] _cmd = {0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x0A, 0x00, 0x00};/*  Get SN Command  */
		   // The checksum covers bytes 2 through 7, leaving the two leading bytes out, and
		   // overwrites the zero placeholder in the last position.
		   _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);/*  Check Sum Calculation  */

            byte[] _answer = null;
            // SendCommand fills _answer through the ref argument; an empty reply is treated as
            // failure.
            if (SendCommand(_cmd, ref _answer)) 
		   {
		       if (_answer.Length < 24) { return false; }
		       // Sixteen ASCII bytes from index 8 become the serial number. The overall result
		       // then depends on GetPn, so a device that answers this query but not the
		       // part-number query leaves Sn set and still returns false.
		       PnSnSettings.Sn = ReadToASCII(_answer, 8, 16);/*  bytes Start and End for  SN  */
               return GetPn();
		   }
		   return false;
		}

	    /// <summary>
	    /// Called only from GetSerialNumber. Bytes 2 to 5 of this frame are 0xFF, and its checksum
	    /// is written as a literal. That literal matches CalculateCheckSum over bytes 2 to 7: 4 ×
	    /// 0xFF + 0x97 = 0x493, whose low byte is 0x93, and 0x100 − 0x93 = 0x6D.
	    /// </summary>
	    private bool GetPn() /*  Get Module Model  PN  */
		{
		   byte[] _cmd = { 0x55, 0xAA, 0xFF, 0xFF, 0xFF, 0xFF, 0x97, 0x00, 0x6D };/* Get PN Command */

            byte[] _answer = null;
            if (SendCommand(_cmd, ref _answer))
		   {
		       // Replies shorter than 40 bytes are rejected. The 18 bytes stored in DevicePn are
		       // what GetDeviceSettings later uses to choose limits.
		       if (_answer.Length < 40) { return false; }
               PnSnSettings.DevicePn = ReadToASCII(_answer, 8, 18);/* bytes Start and End for PN */
		       return true;
		   }
		   return false;
		}

			/********************** Device Status ***********************/

		public override bool GetDeviceStatus(out DeviceStatus status)
		{
		   // Fills every field of status from a single reply. status is set to default before
		   // sending, so the out parameter is assigned on every failure path.
		   byte[] _cmd = {0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x0C, 0x00, 0x00};
		   _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

           byte[] _answer = null;
           status = default(DeviceStatus);
           if (SendCommand(_cmd, ref _answer))
		   {
		       // The reply must hold at least 27 bytes; ten values, indexed 0 to 9, are taken from
		       // ConvertToInt over bytes 8 to 27.
		       if (_answer.Length < 27) { status = default(DeviceStatus); return false; }
		       int[] answerMas = ConvertToInt(_answer, 8, 27);
               // Power readings come in hundredths: raw 1750 gives 17.50 and raw −325 gives −3.25.
               status.InputPower = answerMas[4] / 100.0f;

		       // An output reading below −59.00 is shown as 0.00 instead of the raw figure;
		       // PumpPower below uses the same cut-off.
		       if (answerMas[5] < -5900) /*  Bug  -6400  */
		       { status.OutputPower = 0.00f; }
		       else { status.OutputPower = answerMas[5] / 100.0f; }

		       // Current and temperature readings come in tenths: raw 1234 gives 123.4.
		       status.PumpCurrent = answerMas[0] / 10.0f;

		       // Negative TEC current readings are shown as 0.
		       if (answerMas[2] < 0) { status.PumpTECCurrent = 0.00f; }
		       else { status.PumpTECCurrent = answerMas[2] / 10.0f; }

		       status.PumpTemperature = answerMas[1] / 10.0f;

		       status.CoreTemperature = answerMas[7] / 10.0f;

		       if (answerMas[3] < -5900) { status.PumpPower = 0.00f; }
		       else { status.PumpPower = answerMas[3]/100.0f; }


		       // Supply voltage is in hundredths, so raw 1200 gives 12.00.
		       status.PowerVoltage = answerMas[8] / 100.0f;

		       // The WorkMode tested here is the one GetWorkMode stored during GetDeviceSettings.
		       // In AGC the device's own gain reading is used. In other modes gain is output minus
		       // input rounded to two places, so output 17.50 and input −3.25 give 20.75.
		       if (PnSnSettings.WorkMode == "AGC")
                    status.GAIN = answerMas[6] / 100.0f;
		       else
                    status.GAIN = (float)Math.Round(status.OutputPower - status.InputPower,2);

		       // For EDFL modules a raw alarm value of 3 is reported as no alarm. For other types,
		       // 3 reaches CalculateAlarm, matches no case and yields "Get Alarm Failure".
		       if (EdfaType == "EDFL" && answerMas[9] == 3)
		           status.SytemAlarm = 0;
		       else
		           status.SytemAlarm = answerMas[9];

		      status.SytemAlarmMessage = CalculateAlarm(status.SytemAlarm);

                return true;
		   }
		   return false;
		}


        /// <summary>
        /// Each recognised code is a single bit, so a value with more than one bit set, or with an
        /// unlisted bit, falls to the default message.
        /// </summary>
        private string CalculateAlarm(int alarm)
        {
            switch (alarm)
            {
                case 0x00: return "No Alarms";
                case 0x01: return "Input Power Low";
                case 0x02: return "Output Power Low";
                case 0x04: return "Module Temperature";
                case 0x08: return "Pump current High";
                case 0x10: return "Pump Temperature";
                default: return "Get Alarm Failure";
            }
        }


			/************************** Device Control *************************/

		public override bool SetDeviceWorkMode(string mode)/* U_MODE_%s */  
		{

		   // Every valid case overwrites the 0x02 start value, and an unknown mode returns false
		   // before anything is sent.
		   byte modeValue = 0x02;
		   switch (mode)
		   {
		    case "APC": modeValue = 0x02;
		      break;
		    case "ACC": modeValue = 0x00;
		      break;
		    case "AGC": modeValue = 0x03;
		      break;
		    default: return false;
		   }
		    // The mode byte sits at index 9. GetWorkMode reads the same position back with the
		    // same three values, so the two switches must stay in step.
		    byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x42, 0x02, 0x00, modeValue, 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

            byte[] _answer=null;
		   if (SendCommand(_cmd, ref _answer))
		   {
		      // Success depends on IsCorrectAnswer comparing checksums of the command and the
		      // reply, not on a status byte in the reply.
		      return IsCorrectAnswer(_cmd, _answer);
		   }
		   return false;
		}

		public override bool SetOutPutPowerTarget(float powervalue)    /* S_OPWR_%d */  
		{
		   // The target is scaled to hundredths, rounding any further fraction, and only the two
		   // lowest bytes are sent, high byte first. BitConverter puts the low byte first on
		   // little-endian Windows machines, so index 1 is the high byte: 17.5 becomes 1750 =
		   // 0x06D6 and is sent as 0x06, 0xD6. Above 655.35 the upper bytes are dropped.
		   byte[] bytePowerVal = BitConverter.GetBytes((uint)Math.Round(powervalue * 100));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x45, 0x02, bytePowerVal[1], bytePowerVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
		      return IsCorrectAnswer(_cmd, _answer);
		   }
		   return false;
		}

		public override bool SetACCPumpCurrent(float currentvalue)    /*  S_TPC_%d  */
		{
		   // Pump current is scaled to tenths: 250.0 becomes 2500 = 0x09C4 and is sent as 0x09,
		   // 0xC4.
		   byte[] byteCurrentVal = BitConverter.GetBytes((uint)(currentvalue * 10));

           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x79, 0x02, byteCurrentVal[1], byteCurrentVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

		public override bool SetPumpON() /* C_PON */
		{
            // Pump on and off share 0x1A at index 6 and differ only at index 9, where 0x00 means
            // on; GetPumpStatus reads that same position and treats 0 as on.
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x1A, 0x02, 0x00, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

		   byte[] _answer=null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

		public override bool SetPumpOFF() /* C_POF */
		{
           // The same frame as SetPumpON except for 0x01 at index 9.
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x1A, 0x02, 0x00, 0x01, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
		      return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

			/********************** Device Settings ***********************/

		public override bool SetGain(float gainvalue) /* S_GAIN_%d  */
		{
		   // Gain uses the same hundredths scale as output power: 20.75 becomes 2075 = 0x081B and
		   // is sent as 0x08, 0x1B.
		   byte[] byteGainVal = BitConverter.GetBytes((uint)(gainvalue * 100));

           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x48, 0x02, byteGainVal[1], byteGainVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer=null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

		/* ************* LOS Thershholds **************** */

		public override bool SetInputPowerLosThreshold(float thresholdvalue) /* S_LOSTHI_%d  */
		{
		   // Thresholds use hundredths and high-byte-first order, the same as
		   // SetOutPutPowerTarget.
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue * 100));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x52, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}


		public override bool SetOutputPowerLosThreshold(float thresholdvalue) /* S_LOSTHO_%d  */
		{
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue * 100));

            // Differs from the input-power threshold frame only in the byte at index 6.
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x54, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

		public override bool SetNoOpticalPowerThreshold(float thresholdvalue) /* S_RTH_%d  */
		{
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue * 100));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x56, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

            byte[] _answer = null;
            // Unlike the other setters, this one accepts any non-empty reply and does not compare
            // checksums through IsCorrectAnswer.
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
                return true;
            }
            return false;
		}

		/* ********************* Temperature Thershholds ***************** */

		public override bool SetModuleTempLowThreshold(float thresholdvalue) /* S_TMH_%d  */
		{
		   // Temperature limits are scaled to tenths: 45.5 becomes 455 = 0x01C7 and is sent as
		   // 0x01, 0xC7.
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue*10));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x58, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}


		public override bool SetModuleTempHighThreshold(float thresholdvalue) /* S_TMH_%d  */
		{
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue*10));

            // Uses 0x5A at index 6; the query GetModuleTempHighThreshold uses 0x59.
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5A, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}


		public override bool SetPumpTempLowThreshold(float thresholdvalue) /* S_TPH_%d  */
		{
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue*10));

            // Uses 0x5C at index 6; the query GetPumpTempLowThreshold uses 0x5B.
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5C, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}


		public override bool SetPumpTempHighThreshold(float thresholdvalue) /* S_TPL_%d  */
		{
		   byte[] byteThresholdVal = BitConverter.GetBytes((int)(thresholdvalue*10));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5E, 0x02, byteThresholdVal[1], byteThresholdVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}


		public override bool SetPumpCurrentThreshold(float currentvalue) /* S_TPH_%d  */
		{
		   // Pump current threshold is in tenths. GetDeviceSettings calls this with 900 for EDFL
		   // modules, which is sent as 9000 = 0x2328, bytes 0x23 and 0x28.
		   byte[] byteCurrentVal = BitConverter.GetBytes((uint)(currentvalue*10));

            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x50, 0x02, byteCurrentVal[1], byteCurrentVal[0], 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

		   byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			  return IsCorrectAnswer(_cmd, _answer);
		   }

		   return false;
		}

			/********** Device Settings Update ************/

		public override bool GetPumpStatus() /* Q_PPUMP */
		{
           // Query frames carry 0x00 at index 7 and no value bytes, so the checksum lands at index
           // 8.
           byte[] _cmd = {0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x1B, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			   if (_answer.Length == 0) { return false; }
			   // Reply byte 9 equal to 0 is stored as pump on, matching the 0x00 that SetPumpON
			   // sends; any other value is stored as off.
			   if (_answer[9] == 0) PnSnSettings.PumpState = true; else PnSnSettings.PumpState = false;
			   return true;
		   }
		   return false;
		}

		private bool GetGain() /* Q_GAIN   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x47, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                // The single value read from byte 8 is in hundredths, so raw 2075 gives 20.75.
                PnSnSettings.Gain = ConvertToInt(_answer, 8, 9)[0] / 100.0f;
                return true;
		   }
		   return false;
		}

		private bool GetPumpCurrentThreshold() /* Q_TPH   */
		{
           byte[] _cmd = {0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5F, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                // Read back in tenths, the same scale SetPumpCurrentThreshold writes.
                PnSnSettings.CurrentThreshold = ConvertToInt(_answer, 8, 9)[0] / 10.0f;
                return true;
		   }
		   return false;
		}

		private bool GetInputPowerLosThreshold() /* Q_LOSTI   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x51, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			   if (_answer.Length == 0) { return false; }
               // Read back in hundredths, the scale SetInputPowerLosThreshold writes.
               PnSnSettings.InputPowerLOSThreshold = ConvertToInt(_answer, 8, 9)[0] / 100.0f;
			   return true;
		   }
		   return false;
		}

		private bool GetOutputPowerLosThreshold() /* Q_LOSTO   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x53, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
			   if (_answer.Length == 0) { return false; }
               PnSnSettings.OutputPowerLOSThreshold = ConvertToInt(_answer, 8, 9)[0] / 100.0f;
			   return true;
		   }
		   return false;
		}

		private bool GetNoOpticalPowerThreshold() /* Q_RTH   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x55, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                PnSnSettings.NoOpticalPowerThreshold = ConvertToInt(_answer, 8, 9)[0] / 100.0f;
                return true;
		   }
		   return false;
		}

		private bool GetModuleTempLowThreshold() /* Q_TML   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x57, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                // Temperature thresholds are read back in tenths, so raw 455 gives 45.5.
                PnSnSettings.ModuleTempLowThreshold = ConvertToInt(_answer, 8, 9)[0] / 10.0f;
                return true;
		   }
		   return false;
		}

		private bool GetModuleTempHighThreshold() /* Q_TMH   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x59, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                PnSnSettings.ModuleTempHighThreshold = ConvertToInt(_answer, 8, 9)[0] / 10.0f;
                return true;
		   }
		   return false;
		}

		private bool GetPumpTempLowThreshold() /* Q_TPL   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5B, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                PnSnSettings.PumpTempLowThreshold = ConvertToInt(_answer, 8, 9)[0] / 10.0f;
                return true;
		   }
		   return false;
		}

		private bool GetPumpTempHighThreshold() /* Q_TPH   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x5D, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                PnSnSettings.PumpTempHighThreshold = ConvertToInt(_answer, 8, 9)[0] / 10.0f;
                return true;
		   }
		   return false;
		}

		private bool GetWorkMode() /* Q_WMODE   */
		{
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04, 0x41, 0x00, 0x00 };
            _cmd[_cmd.Length - 1] = CalculateCheckSum(_cmd, 2, _cmd.Length - 1);

            byte[] _answer = null;
            if (SendCommand(_cmd, ref _answer))
            {
                if (_answer.Length == 0) { return false; }
                // An unrecognised mode byte leaves the earlier WorkMode in place, yet the call
                // still reports success.
                switch (_answer[9])
                {
                    case 0x02: PnSnSettings.WorkMode = "APC"; break;
                    case 0x00: PnSnSettings.WorkMode = "ACC"; break;
                    case 0x03: PnSnSettings.WorkMode = "AGC"; break;
                }
                return true;
            }
            return false;
		}

		private bool GetOutPutPowerTarget() /* Q_OPWR   */
		{
           byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0x44, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
                if (_answer.Length == 0) { return false; }
                // Read back in hundredths, the scale SetOutPutPowerTarget writes.
                PnSnSettings.OutPutPowerTarget = ConvertToInt(_answer, 8, 9)[0] / 100.0f;
                return true;
		   }
		   return false;
		}

		private bool GetACCPumpCurrent() /*    Q_1172  */
		{
            byte[] _cmd = { 0x55, 0xAA, 0x01, 0x02, 0x03, 0x04,0xA7, 0x00, 0x00 };
		  _cmd[_cmd.Length - 1]= CalculateCheckSum(_cmd,2,_cmd.Length - 1);

            byte[] _answer = null;
		   if (SendCommand(_cmd, ref _answer))
		   {
               // Read through ConvertToUint rather than ConvertToInt, then stored in tenths.
               PnSnSettings.OutPutPumpCurrentACC = ConvertToUint(_answer, 8, 9)[0] / 10.0f; ;/*  SET PUMP TARGET   */
               return true;
		   }
		   return false;
		}

		/// <summary>
		/// Runs the queries in a fixed order and stops at the first failure. It then returns false
		/// with the fields read so far already updated and no limits set. The WorkMode read here is
		/// what GetDeviceStatus needs to pick its gain value.
		/// </summary>
		public override bool GetDeviceSettings()
		{
		   if (!GetPumpStatus()) { return false; }
		   if (!GetWorkMode()) { return false; }
		   if (!GetOutPutPowerTarget()) { return false; }
		   if (!GetGain()) { return false; }
		   if (!GetPumpCurrentThreshold()) { return false; }
		   if (!GetInputPowerLosThreshold()) { return false; }
		   if (!GetOutputPowerLosThreshold()) { return false; }
		   if (!GetNoOpticalPowerThreshold()) { return false; }
		   if (!GetModuleTempLowThreshold()) { return false; }
		   if (!GetModuleTempHighThreshold()) { return false; }
		   if (!GetPumpTempLowThreshold()) { return false; }
		   if (!GetPumpTempHighThreshold()) { return false; }
		   if (!GetACCPumpCurrent()) { return false; }
               
            // amplifierPower stays "00" unless a part number longer than six characters supplies
            // another value.
            string amplifierPower = "00";

		    if (EdfaType == "EDFA-N")
            {
                PnSnSettings.MinCurrentLimit = 0;
                PnSnSettings.MaxCurrentLimit = 1200;
                PnSnSettings.MinPowerLimit = 0;
                PnSnSettings.MaxPowerLimit = 30;
                PnSnSettings.MinGain = 0;
                PnSnSettings.MaxGain = 33;

                // For EDFA-N the shown part number is the device's own.
                PnSnSettings.Pn = PnSnSettings.DevicePn;
            }
		    else if (EdfaType == "EDFL")
		    {
		      PnSnSettings.MinCurrentLimit=0;
		      PnSnSettings.MaxCurrentLimit=900;

		      PnSnSettings.MinPowerLimit = 0;
		      PnSnSettings.MaxPowerLimit = 30;

              PnSnSettings.MinGain = 0;
              PnSnSettings.MaxGain = 33;

		      // EDFL gets a fixed part-number string. This branch also writes a pump current
		      // threshold of 900 to the device, so reading settings changes the module, and a
		      // failed write makes the whole call return false.
		      PnSnSettings.Pn="EDFL-2CB11XXXXXXX";

		      if (!SetPumpCurrentThreshold(900)) { return false; }
		    }
            else
            {
                // The result of GetModelPowerByPN selects the case below. With a part number of
                // six characters or fewer, Pn is first set to "EDFA", but amplifierPower is still
                // "00", so the default case runs and replaces it with "EDFA-00dBm".
                if (PnSnSettings.DevicePn.Length > 6)
                {
                    amplifierPower = GetModelPowerByPN(PnSnSettings.DevicePn);
                }
                else { PnSnSettings.Pn = "EDFA"; }
                        
                switch (amplifierPower)
                {
                    // For models "10" to "25" the upper power limit is the nominal figure plus
                    // 0.5, so "20" gives 20.5. Case "23" has a lower current ceiling of 1000.
                    case "10":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 10.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "15":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 15.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "17":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 17.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "20":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 20.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "22":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 22.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "23":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 1000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 23.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "24":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 24.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    case "25":
                        {
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 0;
                            PnSnSettings.MaxPowerLimit = 25.5f;
                            PnSnSettings.UseMwPowerUnits = false;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                    // Cases "26" and "27" leave Pn as it was before this call. Cases "27", "30",
                    // "33", "37", "40" and the default leave UseMwPowerUnits unchanged, so those
                    // values carry over from an earlier read.
                    case "26":
                        {
                            PnSnSettings.MinCurrentLimit = 2000;
                            PnSnSettings.MaxCurrentLimit = 6000;
                            PnSnSettings.MinPowerLimit = 15;
                            PnSnSettings.MaxPowerLimit = 27;
                            PnSnSettings.UseMwPowerUnits = false; break;
                        }
                    case "27":
                        {
                            PnSnSettings.MinCurrentLimit = 500;
                            PnSnSettings.MaxCurrentLimit = 4700;
                            PnSnSettings.MinPowerLimit = 13;
                            PnSnSettings.MaxPowerLimit = 28; break;
                        }
                    case "30":
                        {
                            // From "30" upward the lower power limit rises with the model, from
                            // 17–31 for "30" to 27–41 for "40".
                            PnSnSettings.MinCurrentLimit = 1500;
                            PnSnSettings.MaxCurrentLimit = 9000;
                            PnSnSettings.MinPowerLimit = 17;
                            PnSnSettings.MaxPowerLimit = 31;
                            PnSnSettings.Pn = "EDFA-30dBm"; break;
                        }
                    case "33":
                        {
                            PnSnSettings.MinCurrentLimit = 1500;
                            PnSnSettings.MaxCurrentLimit = 9000;
                            PnSnSettings.MinPowerLimit = 20;
                            PnSnSettings.MaxPowerLimit = 34;
                            PnSnSettings.Pn = "EDFA-33dBm"; break;
                        }
                    case "37":
                        {
                            PnSnSettings.MinCurrentLimit = 1500;
                            PnSnSettings.MaxCurrentLimit = 9000;
                            PnSnSettings.MinPowerLimit = 23;
                            PnSnSettings.MaxPowerLimit = 38;
                            PnSnSettings.Pn = "EDFA-37dBm"; break;
                        }
                    case "40":
                        {
                            PnSnSettings.MinCurrentLimit = 1000;
                            PnSnSettings.MaxCurrentLimit = 9500;
                            PnSnSettings.MinPowerLimit = 27;
                            PnSnSettings.MaxPowerLimit = 41;
                            PnSnSettings.Pn = "EDFA-40dBm"; break;
                        }
                    default:
                        {
                            // Any other value, including "00", gets the widest ranges and a Pn
                            // built from that value.
                            PnSnSettings.MinCurrentLimit = 100;
                            PnSnSettings.MaxCurrentLimit = 18500;
                            PnSnSettings.MinPowerLimit = 1;
                            PnSnSettings.MaxPowerLimit = 50;
                            PnSnSettings.Pn = "EDFA-" + amplifierPower + "dBm"; break;
                        }
                }
            }

		   // These threshold, temperature and pump-current ranges apply to every type and model
		   // and replace whatever was set before.
		   PnSnSettings.InputPowerLOSThresholdMin = -31; PnSnSettings.InputPowerLOSThresholdMax = -5;
		   PnSnSettings.OutputPowerLOSThresholdMin = -8; PnSnSettings.OutputPowerLOSThresholdMax = 20;
		   PnSnSettings.NoOpticPwrLOSThreshMin = -33; PnSnSettings.NoOpticPwrLOSThreshMax = -5;
		   PnSnSettings.MinTemp = -5; PnSnSettings.MaxTemp = 55;
		   PnSnSettings.PumpCurrentThershMin = 0; PnSnSettings.PumpCurrentThershMax = 1200;

		   return true;
		}

	    /// <summary>
	    /// Applies CalculateCheckSum to the command and to the reply, each over byte 2 up to its
	    /// last byte, and accepts the reply when both results match. A reply whose covered bytes
	    /// sum to the same value modulo 256 as the command's passes, so an exact echo of the
	    /// command passes.
	    /// </summary>
	    private bool IsCorrectAnswer(byte[] _cmd, byte[] _answer) /* Check sum of _answer == check sum of cmd */
		{
		   byte cmdCheckSum = CalculateCheckSum(_cmd,2,_cmd.Length-1);
		   byte answCheckSum = CalculateCheckSum(_answer,2,_answer.Length-1);
		   return (cmdCheckSum == answCheckSum);
		}

        /// <summary>
        /// ASCIIEncoding turns bytes above 0x7F into '?', and a null array yields the text "Error".
        /// The requested range must fit inside the array, or GetString throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        public string ReadToASCII(byte[] ans, int startByte, int byteCount)/* Convert Array bytes into String */
        {
            ASCIIEncoding buf = new ASCIIEncoding();
            if (ans != null) { return buf.GetString(ans, startByte, byteCount); }
            else { return "Error"; }
        }
    }
}
