/*
 * Drives a serial-port amplifier from a Windows form. The user picks a model and a port and
 * connects, then reads and writes setpoints, control mode, pump state and alarm thresholds through
 * the shared EDFA object; each result is written to the command log box. Choosing a model creates
 * EDFA through BaseAmplifier.CreateAmplifier and reshapes the layout for that model. Connecting
 * opens the port, reads the part and serial numbers, starts a one-second timer and reads the
 * settings back into the boxes. Each timer tick fetches the device status off the UI thread,
 * rewrites the status box for the model, and recolours alarm and pump state only when that state
 * changes. StartFlag and the static last-alarm and last-pump fields are the shared state that stop
 * these paths from resending commands or repeating pop-ups.
 */
using System.IO.Ports;
using EDFA_LP;
using EDFA_NET6;
using EDFA_NET6.Forms;

namespace EYDFA_UART_Protocol_V2
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Background colour of the connect group as the designer set it, taken in Form1_Load just
        /// before that group is made transparent.
        /// </summary>
        Color _connectColor;
        /// <summary>
        /// A WinForms timer, so Tick runs on the UI thread and its handler can touch controls
        /// directly; it is started on connect and stopped on disconnect and on closing.
        /// </summary>
        System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
        PnSn PnSnstruct;
        /// <summary>
        /// Null until a model is chosen, then replaced by a new object on every model change.
        /// Handlers that use it first check that a model is selected, and the model box is disabled
        /// while connected, which keeps the same object for the whole session.
        /// </summary>
        BaseAmplifier EDFA;
        /// <summary>
        /// True while a connection is being set up. While it is set,
        /// comboBox_Mode_SelectedIndexChanged only updates the view (EDFA-C) or just clears the
        /// flag, and it sends no mode command. Connect sets it to true and clears it after the
        /// first settings read.
        /// </summary>
        bool StartFlag = true;
        /// <summary>
        /// Load is wired in the designer; closing is wired here so the poll timer is stopped before
        /// the form goes away.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // Double buffering with user painting of the whole form reduces flicker when the
            // one-second poll rewrites the status box and recolours controls.
            DoubleBuffered = true;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
            FormClosing += Form1_FormClosing;
        }
        /// <summary>
        /// Fills the port and model lists and shows the EDFA-H layout as the starting layout before
        /// any model is chosen. It also recolours the group boxes, text boxes and menu to match the
        /// form's background colour.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            this.BackColor = Color.FromArgb(32, 70, 130);

            // Port names are read from the system at this moment; a port plugged in later appears
            // only after Refresh.
            string[] ports = SerialPort.GetPortNames();
            comboBox2.Items.Clear();
            comboBox2.Items.AddRange(ports);
            // Only the text changes and SelectedIndex stays -1, so Connect refuses to run until
            // the user picks an actual port.
            comboBox2.Text = "--Select--";

            // These strings are the keys that every other method compares against
            // comboBox_Model.Text and that CreateAmplifier receives, so a new model name has to
            // match in all of those places.
            comboBox_Model.Items.Add("EDFA-H");
            comboBox_Model.Items.Add("EDFA-L");
            comboBox_Model.Items.Add("EDFA-C");
            comboBox_Model.Items.Add("EDFA-M");
            comboBox_Model.Items.Add("EDFA-PM");
            comboBox_Model.Items.Add("EDFA-N");
            comboBox_Model.Items.Add("EDFA-SP");
            comboBox_Model.Text = "--Select--";

            // EDFA is still null here; the view methods touch only controls, so calling one before
            // a model exists needs no EDFA.
            EdflHView();

            _connectColor = myGroupBox5.BackColor;
            myGroupBox1.BackColor = Color.Transparent;
            myGroupBox2.BackColor = Color.Transparent;
            myGroupBox3.BackColor = Color.Transparent;
            myGroupBox4.BackColor = Color.Transparent;
            myGroupBox5.BackColor = Color.Transparent;
            // A vertical scroll bar on the command log lets older lines be read as AppendText
            // keeps adding new ones.
            textBox6.ScrollBars = ScrollBars.Vertical;
            textBox6.BackColor = Color.FromArgb(32, 70, 130);
            textBox_Status.BackColor = Color.FromArgb(32, 70, 130);
            menuStrip1.BackColor = Color.FromArgb(32, 70, 130);

            // Setting index 0 raises comboBox_PowerUnits_SelectedIndexChanged, which routes to the
            // Check Settings click; with no model selected, that handler returns before reaching
            // EDFA, which is still null. The next call then hides the units selector until a
            // device reports mW support.
            comboBox_PowerUnits.SelectedIndex = 0;
            Only_dBm_Wiew();

        }
        /// <summary>
        /// Removes the Tick subscription and stops the timer, then waits 100 ms on the UI thread;
        /// closing is never cancelled here.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            StopUpdateTimer();
            Thread.Sleep(100);
            e.Cancel = false;
        }

        /// <summary>
        /// Each call adds one more Tick subscription to the same handler. Every call must therefore
        /// be matched by StopUpdateTimer before the next one, as disconnect does; otherwise a
        /// single tick would poll the device once per subscription.
        /// </summary>
        private void StartUpdateTimer()
        {
            _timer.Stop();
            _timer.Tick += _timer_Tick;
            _timer.Interval = 1000;
            _timer.Start();
        }

        /// <summary>
        /// Unsubscribes first, then stops; removing a handler that is not subscribed leaves the
        /// handler list unchanged, so this can run on closing even when no connection was made.
        /// </summary>
        private void StopUpdateTimer()
        {
            _timer.Tick -= _timer_Tick;
            _timer.Stop();
        }

        /// <summary>
        /// Extra EDFA-M lines for the preamplifier stage. They are appended after the common input,
        /// output, pump and temperature lines that the tick has already written.
        /// </summary>
        private void StatusOutputEDFA_M(DeviceStatus result)
        {
            textBox_Status.AppendText("PreAmp.Out       " + result.OutputPower980Preamplifier + " dBm" + Environment.NewLine + Environment.NewLine);
            textBox_Status.AppendText("PreAmp Curr      " + result.PreAmpCurrent + " mA" + Environment.NewLine + Environment.NewLine);
        }

        /// <summary>
        /// Runs once per second. It reads DeviceStatus on a thread-pool thread and then rebuilds
        /// the status box on the UI thread. The common lines are written first for every model
        /// except EDFA-SP, and EDFA-C and EDFA-SP clear the box and write their own sets.
        /// Model-specific lines follow, then the alarm line, the model and serial number, and
        /// finally the pump button colours.
        /// </summary>
        private async void _timer_Tick(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                // GetDeviceStatus runs inside Task.Run so the serial exchange does not block the
                // UI; the await resumes on the UI thread, so the control updates below need no
                // Invoke.
                DeviceStatus result = await Task<DeviceStatus>.Run(() => { EDFA.GetDeviceStatus(out var status); return status; });
                textBox_Status.SuspendLayout();
                textBox_Status.Clear();
                // Every model except EDFA-SP gets input, output, pump current and pump temperature
                // first. Output power is formatted to two decimals, e.g. 12.3456 becomes "12.35".
                if (comboBox_Model.Text != "EDFA-SP")
                {
                    textBox_Status.AppendText("Opt.IN               " + result.InputPower + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Opt.Out            " + result.OutputPower.ToString("0.00") + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("BIAS-1               " + result.PumpCurrent + " mA" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("LaserTemp-1    " + result.PumpTemperature + " °C" + Environment.NewLine + Environment.NewLine);

                    // EDFA-PM skips the module temperature and TEC current lines.
                    if (comboBox_Model.Text != "EDFA-PM")
                    {
                        textBox_Status.AppendText("Modul Temp    " + result.CoreTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                        textBox_Status.AppendText("CoolCurr-1       " + result.PumpTECCurrent + " mA" + Environment.NewLine + Environment.NewLine);
                    }

                    // EDFA-C discards the lines written above and writes its own. The part number
                    // "EYDFA-33dBm" gets two pump currents and an output labelled mW; any other
                    // EDFA-C gets input, one pump current, and pump and module temperature, with
                    // no output line.
                    if (comboBox_Model.Text == "EDFA-C")
                    {
                        if (EDFA.PnSnSettings.Pn == "EYDFA-33dBm")
                        {
                            textBox_Status.Clear();
                            textBox_Status.AppendText("Opt.IN               " + result.InputPower + " dBm" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("Opt.Out            " + result.OutputPower.ToString("0.00") + "mW" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("Pump 1               " + result.PumpCurrent + " mA" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("Pump 2               " + result.Pump2Current + " mA" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("Modul Temp    " + result.CoreTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                        }
                        else
                        {
                            textBox_Status.Clear();
                            textBox_Status.AppendText("Opt.IN               " + result.InputPower + " dBm" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("BIAS-1               " + result.PumpCurrent + " mA" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("LaserTemp-1    " + result.PumpTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                            textBox_Status.AppendText("Modul Temp    " + result.CoreTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                        }
                    }
                }

                // EDFA-SP never enters the block above, so its set is written into an empty box
                // after the Clear. Its output power is printed with default formatting rather than
                // two decimals.
                if (comboBox_Model.Text == "EDFA-SP")
                {
                    textBox_Status.Clear();
                    textBox_Status.AppendText("Opt.IN               " + result.InputPower + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Opt.Out            " + result.OutputPower.ToString() + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Modul Temp    " + result.CoreTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Pump Current       " + result.PumpCurrent + " mA" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Pump Power       " + result.PumpPower + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Pump Temp    " + result.PumpTemperature + " °C" + Environment.NewLine + Environment.NewLine);
                }
                // EDFA-M keeps the common lines and adds its preamplifier lines after them.
                if (comboBox_Model.Text == "EDFA-M")
                {
                    StatusOutputEDFA_M(result);
                }

                // For every model except EDFA-C, the setpoint boxes of the inactive mode are
                // overwritten with live readings each second, so the disabled boxes track the
                // device. The box for the active mode is left for the user to type in.
                if (comboBox_Model.Text != "EDFA-C")
                {
                    switch (comboBox_Mode.Text)
                    {
                        case "Power control":
                            // EDFA-L, EDFA-M, EDFA-N and EDFA-PM show the first pump's current;
                            // EDFA-H and EDFA-SP show Pump2Current instead.
                            if (comboBox_Model.Text is "EDFA-L" or "EDFA-M" or "EDFA-N" or "EDFA-PM")
                            {
                                textBox_CurrentValue.Text = result.PumpCurrent.ToString();
                            }
                            else
                            {
                                textBox_CurrentValue.Text = result.Pump2Current.ToString();
                            }
                            break;
                        case "Current control":
                            textBox_SetdBm.Text = result.OutputPower.ToString();
                            break;

                        case "Gain control":
                            textBox_CurrentValue.Text = result.PumpCurrent.ToString();
                            textBox_SetdBm.Text = result.OutputPower.ToString();
                            break;
                    }
                }
                // EDFA-L and EDFA-N add pump power, supply voltage and gain to the lines written
                // above.
                if (comboBox_Model.Text is "EDFA-L" or "EDFA-N")
                {
                    textBox_Status.AppendText("PumpPower      " + result.PumpPower + " dBm" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Power Voltage   " + result.PowerVoltage + " V" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("GAIN                   " + result.GAIN + " dB" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.ResumeLayout();
                }

                // EDFA-H raises its own alarm from input power alone: at -10 dBm or lower (e.g.
                // -12.5) the flag is 1, and above it (e.g. -9.9) the flag is 0. Other models use
                // the device's SytemAlarm code instead.
                int localAlarmFlag = 0;
                if (comboBox_Model.Text == "EDFA-H")
                {
                    textBox_Status.AppendText("BIAS-2               " + result.Pump2Current + " mA" + Environment.NewLine + Environment.NewLine);
                    textBox_Status.AppendText("Sub Out            " + result.OutputPower980Preamplifier + " dBm" + Environment.NewLine + Environment.NewLine);
                    if (result.InputPower <= (-10))
                    {
                        localAlarmFlag = 1;
                        textBox_Status.AppendText("ALARM        Input too LOW" + Environment.NewLine + Environment.NewLine);
                    }
                    else
                    {
                        localAlarmFlag = 0;
                        textBox_Status.BackColor = Color.FromArgb(32, 70, 130);
                    }
                    // The pop-up and the red background appear only when the flag differs from the
                    // previous tick, so a standing alarm shows one message box instead of one
                    // every second.
                    if (IsAlaramChanged(localAlarmFlag))
                    {
                        switch (localAlarmFlag)
                        {
                            case 0:
                                textBox_Status.BackColor = Color.FromArgb(32, 70, 130);
                                break;

                            case 1:
                                MessageBox.Show("Input Power too Low", "ALARM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                textBox_Status.BackColor = Color.FromArgb(255, 0, 0);
                                break;
                        }
                    }
                }
                if (comboBox_Model.Text != "EDFA-H")
                {
                    // A zero code is written as "No Alarms" and restores the normal background;
                    // any other code prints the device's alarm message on every tick.
                    if (result.SytemAlarm == 0)
                    {
                        if (textBox_Status.BackColor != Color.FromArgb(32, 70, 130))
                        {
                            textBox_Status.BackColor = Color.FromArgb(32, 70, 130);
                        }
                        textBox_Status.AppendText("ALARM:        No Alarms" + Environment.NewLine + Environment.NewLine);
                    }
                    else
                    {
                        textBox_Status.AppendText("ALARM:        " + result.SytemAlarmMessage + Environment.NewLine + Environment.NewLine);
                    }

                    // Same change test as for EDFA-H, but on the device's alarm code. Both paths
                    // share _lastAlarm, so a change from one non-zero code to another also raises
                    // a new pop-up.
                    if (IsAlaramChanged(result.SytemAlarm))
                    {
                        if (result.SytemAlarm == 0)
                        {
                            textBox_Status.BackColor = Color.FromArgb(32, 70, 130);
                        }
                        else
                        {
                            MessageBox.Show(result.SytemAlarmMessage, "ALARM", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            textBox_Status.BackColor = Color.FromArgb(255, 0, 0);
                        }
                    }
                    textBox_Status.ResumeLayout();
                }
                textBox_Status.ResumeLayout();

                // Part and serial numbers come from EDFA.PnSnSettings as filled when connecting;
                // they end the status text for every model.
                textBox_Status.AppendText("Model:          " + EDFA.PnSnSettings.Pn + Environment.NewLine);
                textBox_Status.AppendText("      SN:          " + EDFA.PnSnSettings.Sn);
                bool pumpLocal = false;
                // The pump counts as off only when both output power and pump current are at most
                // 0.1: output 0.05 with current 0 is off, while output 0.05 with current 150 is
                // on. A negative output reading with zero current also counts as off.
                if (result.OutputPower <= 0.1f && result.PumpCurrent <= 0.1f)
                {
                    pumpLocal = false;
                }
                else
                {
                    pumpLocal = true;
                }
                // Colours are repainted only when the derived state flips. The Pump ON/OFF
                // handlers and the connect path paint the buttons directly without updating
                // _lastPumpState.
                if (IsPumpChange(pumpLocal))
                {
                    if (pumpLocal == true)
                    {
                        button_PumpON.BackColor = Color.LightGreen;
                        button_PumpOFF.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                    }
                    else
                    {
                        button_PumpOFF.BackColor = Color.FromArgb(255, 128, 128);
                        button_PumpON.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                    }
                }
            }
            else
            {
                // Reached only if a tick arrives while EDFA reports no connection; one line is
                // logged per tick.
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }
        /// <summary>
        /// Static, so the last seen alarm and pump state are shared by every Form1 and survive
        /// disconnect and reconnect. _lastAlarm starts at 0 (no alarm) and _lastPumpState at true
        /// (on).
        /// </summary>
        static int _lastAlarm = 0;
        static bool _lastPumpState = true;
        /// <summary>
        /// Returns true once per change and records the new value; e.g. the inputs 0, 0, 3, 3, 0
        /// give false, false, true, false, true.
        /// </summary>
        static bool IsAlaramChanged(int alarm)
        {
            if (_lastAlarm != alarm)
            {
                _lastAlarm = alarm;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same edge detection for the pump state: starting from true, the inputs true, false,
        /// false, true give false, true, false, true.
        /// </summary>
        static bool IsPumpChange(bool pump)
        {
            if (_lastPumpState != pump)
            {
                _lastPumpState = pump;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Same listing as in Form1_Load; it is usable only while disconnected, because a
        /// successful connect disables it.
        /// </summary>
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            string[] ports = SerialPort.GetPortNames();
            comboBox2.Items.Clear();
            comboBox2.Items.AddRange(ports);
            comboBox2.Text = "--Select--";
        }
        /// <summary>
        /// Toggles on the button text. Connect requires a model (so EDFA exists) and a port; it
        /// opens the port, locks the port and model pickers, reads part and serial numbers, starts
        /// polling, reads the settings with StartFlag set, then reads the pump state to colour the
        /// buttons. Disconnect stops polling, closes the port and unlocks the pickers.
        /// </summary>
        private void button_Conncet_Click(object sender, EventArgs e)
        {
            if (button_Conncet.Text == "Connect")
            {
                if (comboBox_Model.SelectedIndex == -1)
                {
                    textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                    return;
                }
                if (comboBox2.SelectedIndex == -1)
                {
                    textBox6.AppendText("Port not selected" + Environment.NewLine);
                    return;
                }
                EDFA.SetPortName(comboBox2.SelectedItem.ToString());
                // From here the port is open and the button soon reads Disconnect. If a later step
                // returns early, the user clears the state through Disconnect.
                if (EDFA.Connect())
                {
                    button_Refresh.Enabled = false;
                    StartFlag = true;
                    comboBox2.Enabled = false;
                    button_Conncet.Text = "Disconnect";
                    comboBox_Model.Enabled = false;
                    textBox6.AppendText("Port connected" + Environment.NewLine);
                    // Each Thread.Sleep here blocks the UI thread for the given number of
                    // milliseconds between consecutive exchanges with the device.
                    Thread.Sleep(50);
                    if (EDFA.GetSerialNumber())
                    {
                        textBox6.AppendText("Get Sn/Model Success" + Environment.NewLine);
                        // The "EYDFA-33dBm" part on EDFA-C runs with the mode box and save button
                        // disabled. A fixed "Power control" text box is shown at the same position
                        // as the mode box, and the current input is relabelled as power in mW.
                        if ((EDFA.PnSnSettings.Pn == "EYDFA-33dBm") && comboBox_Model.Text == "EDFA-C")
                        {
                            button_lockSettings.Enabled = false;
                            comboBox_Mode.Enabled = false;
                            label6.Text = "Set Power(mW)";
                            textBox1EDFAC33.Visible = true;
                        }
                    }
                    else
                    {
                        // The port stays open and the timer is not started, so no status is shown
                        // until the user disconnects and connects again.
                        textBox6.AppendText("Get Sn/Model Failure, please reconnect" + Environment.NewLine);
                        return;
                    }
                    Thread.Sleep(50);
                    // Polling starts before the settings read below, so timer ticks and the
                    // connect steps use the same port; the first tick comes one second after this
                    // call.
                    StartUpdateTimer();
                    Thread.Sleep(70);
                    // Reading the settings sets comboBox_Mode.Text. That raises
                    // comboBox_Mode_SelectedIndexChanged while StartFlag is still true, so this
                    // first change only updates the view and sends no mode command. A mode already
                    // shown raises no change, so the flag is cleared here as well.
                    button_GetSettings.PerformClick();
                    StartFlag = false;
                    Thread.Sleep(50);
                    // Pump button colours are set from the device directly here; after that, the
                    // tick changes them only when its own derived state differs from
                    // _lastPumpState.
                    if (EDFA.GetPumpStatus())
                    {
                        if (EDFA.PnSnSettings.PumpState)
                        {
                            button_PumpON.BackColor = Color.LightGreen;
                            button_PumpOFF.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                        }
                        else
                        {
                            button_PumpOFF.BackColor = Color.FromArgb(255, 128, 128);
                            button_PumpON.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                        }
                    }
                    else
                    {
                        textBox6.AppendText("Error getting Pump status" + Environment.NewLine);
                        return;
                    }
                }
                else
                {
                    textBox6.AppendText("Port open failure" + Environment.NewLine);
                }
            }
            else
            {
                // Polling stops first, and 300 ms pass before closing, giving any exchange started
                // by the last tick time before the port is closed.
                StopUpdateTimer();
                Thread.Sleep(300);
                if (EDFA.Disconect())
                {
                    // Undoes the EYDFA-33dBm changes made on connect: mode box, label, overlay box
                    // and save button.
                    if ((EDFA.PnSnSettings.Pn == "EYDFA-33dBm") && comboBox_Model.Text == "EDFA-C")
                    {
                        comboBox_Mode.Enabled = true;
                        textBox1EDFAC33.Visible = false;
                        label6.Text = "Set Current(mA)";
                        button_lockSettings.Enabled = true;
                    }
                    button_Refresh.Enabled = true;
                    comboBox2.Enabled = true;
                    comboBox_Model.Enabled = true;
                    button_Conncet.Text = "Connect";
                    textBox6.AppendText("Port disconnected" + Environment.NewLine);
                    // Both pump buttons go back to neutral; _lastPumpState keeps its value across
                    // this.
                    button_PumpOFF.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                    button_PumpON.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                }
                else
                {
                    textBox6.AppendText("Port close Failure" + Environment.NewLine);
                }
            }
        }

        /// <summary>
        /// Reacts to every mode-box change, whether the user picked it or code set the text.
        /// Outside start-up, it pushes the matching setpoint, sends the APC, ACC or AGC command,
        /// updates the view, and re-reads the settings if the command failed. Except in the EDFA-C
        /// start-up case, it finishes by reading the device settings and, for EDFA-C, switching the
        /// pump on again.
        /// </summary>
        private void comboBox_Mode_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                // At start-up, EDFA-C only shows the view for the mode the device reported and
                // clears the flag. No command is sent, and the trailing settings read and Pump ON
                // are skipped.
                if (StartFlag && comboBox_Model.Text == "EDFA-C")
                {
                    if (comboBox_Mode.Text == "Power control")
                    {
                        APCWiew();
                    }
                    if (comboBox_Mode.Text == "Current control")
                    {
                        ACCWiew();
                    }
                    if (comboBox_Mode.Text == "Gain control")
                    {
                        GAINWiew();
                    }
                    StartFlag = false;
                    return;
                }
                // Before Power control, models other than EDFA-C first send the power in the dBm
                // box as the target; before Current control, they first send the current in the
                // current box. EDFA-C instead turns its pump off before either command.
                if (!StartFlag)
                {
                    if (comboBox_Mode.Text == "Power control")
                    {
                        if (comboBox_Model.Text != "EDFA-C")
                        {
                            PowerSet();
                        }
                        else
                        {
                            button_PumpOFF.PerformClick();
                        }

                        if (EDFA.SetDeviceWorkMode("APC"))
                        {
                            APCWiew();
                            textBox6.AppendText("Power Control Mode: Success" + Environment.NewLine);
                        }
                        else
                        {
                            textBox6.AppendText("Set Power Control Mode: Failure" + Environment.NewLine);
                            // On failure the settings are read back, which puts the device's
                            // actual mode into the box. If that differs from the current text, the
                            // assignment raises this handler again, and with StartFlag false that
                            // mode is sent.
                            button_GetSettings.PerformClick();
                        }
                    }
                    if (comboBox_Mode.Text == "Current control")
                    {
                        if (comboBox_Model.Text != "EDFA-C")
                        {
                            CurrentSet();
                        }
                        else
                        {
                            button_PumpOFF.PerformClick();
                        }
                        if (EDFA.SetDeviceWorkMode("ACC"))
                        {
                            ACCWiew();
                            textBox6.AppendText("Current Control Mode: Success" + Environment.NewLine);
                        }
                        else
                        {
                            textBox6.AppendText("Set Current Control Mode: Failure" + Environment.NewLine);
                            button_GetSettings.PerformClick();
                        }
                    }
                    // Gain control is sent without pushing a gain value first; the gain box is
                    // sent separately with its own button.
                    if (comboBox_Mode.Text == "Gain control")
                    {
                        if (EDFA.SetDeviceWorkMode("AGC"))
                        {
                            GAINWiew();
                            textBox6.AppendText("Set Gain control Mode: Success" + Environment.NewLine);
                        }
                        else
                        {
                            textBox6.AppendText("Set Gain control Mode: Failure" + Environment.NewLine);
                            button_GetSettings.PerformClick();
                        }
                    }

                }
                else
                    StartFlag = false;

                // The settings are read again after any mode change. The result only updates
                // EDFA.PnSnSettings; the boxes are not refilled here.
                if (!EDFA.GetDeviceSettings())
                    textBox6.AppendText("Error cheking device Settings" + Environment.NewLine);
                // EDFA-C switches its pump back on here, matching the Pump OFF sent before the
                // Power and Current commands. Pump ON then refreshes the boxes through Check
                // Settings.
                if (comboBox_Model.Text == "EDFA-C")
                    button_PumpON.PerformClick();
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Saves the current settings on the amplifier through LockSettings. The button is hidden
        /// for EDFA-L, EDFA-N, EDFA-M, EDFA-PM and EDFA-SP, and disabled for the EYDFA-33dBm part.
        /// </summary>
        private void btn_lockSettings_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (EDFA.LockSettings())
                {
                    textBox6.AppendText("Save Settings: Success" + Environment.NewLine);
                }
                else
                {
                    textBox6.AppendText("Save Settings: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// After the pump command succeeds, EDFA-L and EDFA-N restore the current saved by Pump OFF
        /// when one is pending. E.g. a TempCurrent of 350 sends 350 mA, writes "350" in the box,
        /// re-enables Pump OFF and resets TempCurrent to 0, so the next Pump ON does not resend it.
        /// </summary>
        private void button_PumpON_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (EDFA.SetPumpON())
                {
                    // A TempCurrent of 0 or less means no saved current is pending.
                    if (EDFA.PnSnSettings.TempCurrent > 0)
                    {
                        if (comboBox_Model.Text is "EDFA-L" or "EDFA-N")
                        {
                            // If restoring the current fails, the pump is already on, but the
                            // buttons keep their old colours and TempCurrent keeps its value for
                            // the next try.
                            if (!EDFA.SetACCPumpCurrent(EDFA.PnSnSettings.TempCurrent))
                            {
                                textBox6.AppendText("Pump ON: Failure" + Environment.NewLine);
                                return;
                            }
                            textBox_CurrentValue.Text = EDFA.PnSnSettings.TempCurrent.ToString();
                            button_PumpOFF.Enabled = true;
                            EDFA.PnSnSettings.TempCurrent = 0;
                        }
                    }
                    button_PumpON.BackColor = Color.LightGreen;
                    button_PumpOFF.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                    textBox6.AppendText("Pump ON: Success" + Environment.NewLine);
                    // EDFA-C refreshes every box from the device after the pump comes on.
                    if (comboBox_Model.Text == "EDFA-C")
                        button_GetSettings.PerformClick();
                }
                else
                {
                    textBox6.AppendText("Pump ON: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Sends the pump-off command; the buttons are recoloured and the log reports success only
        /// after that command succeeds.
        /// </summary>
        private void button_PumpOFF_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (EDFA.SetPumpOFF())
                {
                    // Only EDFA-L and EDFA-N in current control also drive the current to 0. The
                    // value in the box is saved first, read in the user's number format as the Set
                    // button reads it; an empty or non-number box saves 0, so Pump ON restores
                    // nothing.
                    if (comboBox_Mode.Text == "Current control")
                    {
                        if (comboBox_Model.Text is "EDFA-L" or "EDFA-N")
                        {
                            float.TryParse(textBox_CurrentValue.Text, out EDFA.PnSnSettings.TempCurrent);
                            if (!EDFA.SetACCPumpCurrent(0))
                            {
                                textBox6.AppendText("Pump OFF: Failure" + Environment.NewLine);
                                return;
                            }
                            textBox_CurrentValue.Text = "0";
                            // Pump OFF stays disabled until a Pump ON restores the saved current,
                            // so a second Pump OFF cannot overwrite TempCurrent with the "0" now
                            // in the box.
                            button_PumpOFF.Enabled = false;
                        }
                    }
                    button_PumpOFF.BackColor = Color.FromArgb(255, 128, 128);
                    button_PumpON.BackColor = Color.FromKnownColor(KnownColor.ButtonFace);
                    textBox6.AppendText("Pump OFF: Success" + Environment.NewLine);

                }
                else
                {
                    textBox6.AppendText("Pump OFF: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// An empty box is reported here; any other text goes to PowerSet, which parses and clamps
        /// it.
        /// </summary>
        private void button_SetdBm_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (textBox_SetdBm.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                PowerSet();
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Parses the dBm box in the user's number format, clamps it to the device's limits and
        /// sends it as the output power target. On success the box shows the clamped value; e.g. 25
        /// with a maximum of 20 is sent as 20, and the box then reads "20". Also called from a mode
        /// change, which sends the box's value before switching to Power control.
        /// </summary>
        private void PowerSet()
        {
            float value;
            if (!float.TryParse(textBox_SetdBm.Text, out value))
            {
                textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                return;
            }

            // The mW path is taken only when "mW" is chosen and the device reports mW support. The
            // dBm limits are converted to mW so the clamp works in the unit the user typed, and
            // the clamped value is converted back, so SetOutPutPowerTarget always gets the dBm
            // form.
            if (comboBox_PowerUnits.SelectedIndex == 1 && EDFA.PnSnSettings.UseMwPowerUnits)
            {
                value = CheckValueLimits(value, EDFA.Convert_dBm_To_mW(EDFA.PnSnSettings.MinPowerLimit), EDFA.Convert_dBm_To_mW(EDFA.PnSnSettings.MaxPowerLimit), " mW");
                if (EDFA.SetOutPutPowerTarget(EDFA.Convert_mW_To_dBm(value)))
                {
                    textBox6.AppendText("Set Power: Success" + Environment.NewLine);
                    textBox_SetdBm.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Power: Failure" + Environment.NewLine);
                }
            }
            else
            {
                value = CheckValueLimits(value, EDFA.PnSnSettings.MinPowerLimit, EDFA.PnSnSettings.MaxPowerLimit, " dBm");
                if (EDFA.SetOutPutPowerTarget(value))
                {
                    textBox6.AppendText("Set Power: Success" + Environment.NewLine);
                    textBox_SetdBm.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Power: Failure" + Environment.NewLine);
                }
            }
        }

        private void button_CurrentSet_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (textBox_CurrentValue.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                CurrentSet();
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Parses the current box, clamps it to the device's current limits and sends it through
        /// SetACCPumpCurrent. For the EYDFA-33dBm part on EDFA-C, whose current box is relabelled
        /// as power in mW, the log prefix reads "Set Power:", but the limits and command are the
        /// same.
        /// </summary>
        private void CurrentSet()
        {
            string setCurrent = "Set Current:";
            if (EDFA.PnSnSettings.Pn == "EYDFA-33dBm" && comboBox_Model.Text == "EDFA-C")
                setCurrent = "Set Power:";

            float value;
            if (!float.TryParse(textBox_CurrentValue.Text, out value))
            {
                textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                return;
            }
            value = CheckValueLimits(value, EDFA.PnSnSettings.MinCurrentLimit, EDFA.PnSnSettings.MaxCurrentLimit, " mA");
            if (EDFA.SetACCPumpCurrent(value))
            {
                textBox6.AppendText(setCurrent + " Success" + Environment.NewLine);
                textBox_CurrentValue.Text = value.ToString();
            }
            else
            {
                textBox6.AppendText(setCurrent + " Failure" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Reads all settings from the device and copies them into every setpoint and threshold
        /// box, the EDFA-M summary panels, the units selector, and the mode box with its view.
        /// Connect, failed mode or threshold changes, factory restore, EDFA-C Pump ON and the units
        /// selector all trigger it through PerformClick.
        /// </summary>
        private void button_GetSettings_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (EDFA.GetDeviceSettings())
                {
                    textBox_SetdBm.Text = EDFA.PnSnSettings.OutPutPowerTarget.ToString();
                    textBox_CurrentValue.Text = EDFA.PnSnSettings.OutPutPumpCurrentACC.ToString();
                    textBox_SetGain.Text = EDFA.PnSnSettings.Gain.ToString();
                    textBox_ModulTempMinThersh.Text = EDFA.PnSnSettings.ModuleTempLowThreshold.ToString();
                    textBox_ModulTempMaxThersh.Text = EDFA.PnSnSettings.ModuleTempHighThreshold.ToString();
                    textBox_PumpTempMinThersh.Text = EDFA.PnSnSettings.PumpTempLowThreshold.ToString();
                    textBox_PumpTempMaxThersh.Text = EDFA.PnSnSettings.PumpTempHighThreshold.ToString();
                    textBox_InputPwrLOSThresh.Text = EDFA.PnSnSettings.InputPowerLOSThreshold.ToString();
                    textBox_OutputPwrLOSThresh.Text = EDFA.PnSnSettings.OutputPowerLOSThreshold.ToString();
                    textBox_NoOpticPwrLOSThresh.Text = EDFA.PnSnSettings.NoOpticalPowerThreshold.ToString();
                    textBox_PumpCurrentThersh.Text = EDFA.PnSnSettings.CurrentThreshold.ToString();
                    // EDFA-M shows its limits as read-only text split over two panels; its layout
                    // hides the threshold inputs.
                    if (comboBox_Model.Text == "EDFA-M")
                    {
                        textBox_Threshold1.Clear();
                        textBox_Threshold2.Clear();
                        textBox_Threshold2.AppendText("Input threshold                 " + EDFA.PnSnSettings.InputPowerLOSThreshold + " dBm" + Environment.NewLine);
                        textBox_Threshold1.AppendText("Max pre-pump current        " + EDFA.PnSnSettings.MaxPrePumpCurrent + " mA" + Environment.NewLine);
                        textBox_Threshold1.AppendText("Max pre-pump DAC             " + EDFA.PnSnSettings.MaxPrePumpDAC + Environment.NewLine);
                        textBox_Threshold1.AppendText("Max pre-pump TEC current " + EDFA.PnSnSettings.MaxPrePumpTECCurrent + " mA" + Environment.NewLine);
                        textBox_Threshold1.AppendText("Max pre-pump TEC DAC      " + EDFA.PnSnSettings.MaxPrePumpTECDAC + Environment.NewLine);
                        textBox_Threshold2.AppendText("Max pump-1 current       " + EDFA.PnSnSettings.CurrentThreshold + " mA" + Environment.NewLine);
                        textBox_Threshold2.AppendText("Max pump-1 DAC            " + EDFA.PnSnSettings.MaxDAC + Environment.NewLine);
                        textBox_Threshold1.AppendText("Max pump-2 current       " + EDFA.PnSnSettings.CurrentThreshold2 + " mA" + Environment.NewLine);
                        textBox_Threshold2.AppendText("Max pump-2 DAC            " + EDFA.PnSnSettings.MaxDAC2 + Environment.NewLine);
                        textBox_Threshold2.AppendText("Highest Temp. pump       " + EDFA.PnSnSettings.PumpTempHighThreshold + " °C");
                    }
                    // Once a device reports mW support, the units selector stays shown until a
                    // model change to anything other than EDFA-PM hides it again.
                    if (EDFA.PnSnSettings.UseMwPowerUnits)
                    {
                        Enable_mW_Wiew();
                    }

                    // Assigning the mode text selects the matching item, so it can raise
                    // comboBox_Mode_SelectedIndexChanged before the view call below. A WorkMode
                    // other than APC, ACC or AGC leaves the box and the view unchanged.
                    if (EDFA.PnSnSettings.WorkMode == "APC")
                    {
                        comboBox_Mode.Text = "Power control";
                        APCWiew();
                    }
                    if (EDFA.PnSnSettings.WorkMode == "ACC")
                    {
                        comboBox_Mode.Text = "Current control";
                        ACCWiew();
                    }
                    if (EDFA.PnSnSettings.WorkMode == "AGC")
                    {
                        comboBox_Mode.Text = "Gain control";
                        GAINWiew();
                    }
                    textBox6.AppendText("Check Settings: Success" + Environment.NewLine);

                }
                else
                {
                    textBox6.AppendText("Check Settings: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Only clears the local boxes and re-enables all three setpoint inputs and their labels'
        /// default colour; this method sends nothing to the device.
        /// </summary>
        private void button_Clear_Click(object sender, EventArgs e)
        {
            textBox_CurrentValue.Clear();
            textBox_SetdBm.Clear();
            textBox_SetGain.Clear();
            comboBox_Mode.Text = "";
            label6.ForeColor = Color.FromArgb(0, 0, 0);
            label5.ForeColor = Color.FromArgb(0, 0, 0);
            label_SetGain.ForeColor = Color.FromArgb(0, 0, 0);
            textBox_SetdBm.Enabled = true;
            button_SetdBm.Enabled = true;
            textBox_CurrentValue.Enabled = true;
            button_CurrentSet.Enabled = true;
            textBox_SetGain.Enabled = true;
            button_SetGain.Enabled = true;
        }

        /// <summary>
        /// Parses the gain box, clamps it to MinGain..MaxGain from the device settings and sends
        /// it; only the EDFA-L and EDFA-N layouts show the gain inputs.
        /// </summary>
        private void button_SetGain_Click(object sender, EventArgs e)
        {
            if (comboBox_Model.SelectedIndex == -1)
            {
                textBox6.AppendText("Please select type of Amplifier" + Environment.NewLine);
                return;
            }
            if (EDFA.IsConnected)
            {
                if (textBox_SetGain.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                float value;

                if (!float.TryParse(textBox_SetGain.Text, out value))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                value = CheckValueLimits(value, EDFA.PnSnSettings.MinGain, EDFA.PnSnSettings.MaxGain, " dB");
                if (EDFA.SetGain(value))
                {
                    textBox6.AppendText("Set Gain: Success" + Environment.NewLine);
                    textBox_SetGain.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Gain: Failure" + Environment.NewLine);
                }

            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// The three LOS threshold handlers share one pattern with fixed limits in dBm: input -31
        /// to -5, output -8 to 20, no optical power -33 to -5. A value outside its range is clamped
        /// to the nearest limit and logged, e.g. an input threshold of -40 is sent as -31. These
        /// inputs are visible only in the EDFA-L/EDFA-N layout.
        /// </summary>
        private void button_InputPwrLOSThresh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_InputPwrLOSThresh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                float value;
                if (!float.TryParse(textBox_InputPwrLOSThresh.Text, out value))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                value = CheckValueLimits(value, -31f, -5f, "dBm");
                if (EDFA.SetInputPowerLosThreshold(value))
                {
                    textBox6.AppendText("Set Input Power LOS Threshold: Success" + Environment.NewLine);
                    textBox_InputPwrLOSThresh.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Input Power LOS Threshold:: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Output LOS threshold: the same steps as the input threshold, with limits of -8 and 20
        /// dBm; e.g. 25 is sent as 20 and the box then shows "20".
        /// </summary>
        private void button_OutputPwrLOSThresh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_OutputPwrLOSThresh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_OutputPwrLOSThresh.Text, out var value))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                value = CheckValueLimits(value, -8f, 20f, "dBm");
                if (EDFA.SetOutputPowerLosThreshold(value))
                {
                    textBox6.AppendText("Set Output Power LOS Threshold: Success" + Environment.NewLine);
                    textBox_OutputPwrLOSThresh.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Output Power LOS Threshold: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// No-optical-power threshold: limits of -33 and -5 dBm, e.g. -4 is sent as -5.
        /// </summary>
        private void button_NoOpticPwrLOSThresh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_NoOpticPwrLOSThresh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_NoOpticPwrLOSThresh.Text, out var value))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                value = CheckValueLimits(value, -33, -5, "dBm");
                if (EDFA.SetNoOpticalPowerThreshold(value))
                {
                    textBox6.AppendText("Set No Optical Power LOS Thresh: Success" + Environment.NewLine);
                    textBox_NoOpticPwrLOSThresh.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set No Optical Power LOS Thresh: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Runs on every model pick, which the disabled model box limits to while disconnected.
        /// Resets the mode list to Power and Current control, creates a fresh amplifier object for
        /// the name and applies the layout; EDFA-L and EDFA-N add Gain control in EdflLView. Every
        /// model except EDFA-PM switches the power input back to dBm only, and EDFA-SP applies its
        /// layout after that reset.
        /// </summary>
        private void comboBox_Model_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBox_Mode.Items.Clear();
            comboBox_Mode.Items.Add("Power control");
            comboBox_Mode.Items.Add("Current control");
            // The model box is disabled while a connection is open, so this replaces EDFA only
            // when no port is open through it.
            EDFA = BaseAmplifier.CreateAmplifier(comboBox_Model.Text);

            if (comboBox_Model.Text is "EDFA-L" or "EDFA-N")
            {
                EdflLView();
            }
            if (comboBox_Model.Text == "EDFA-H")
            {
                EdflHView();
            }
            if (comboBox_Model.Text == "EDFA-C")
            {
                EdflCView();
            }
            if (comboBox_Model.Text == "EDFA-M")
            {
                EdflMView();
            }
            if (comboBox_Model.Text == "EDFA-PM")
            {
                EdflPMView();
            }
            else
            {
                Only_dBm_Wiew();
            }
            if (comboBox_Model.Text == "EDFA-SP")
            {
                EdflSPView();
            }
        }

        /// <summary>
        /// Both limits must be within -5..55 °C, and the minimum must be strictly below the
        /// maximum. Out-of-range input is rejected rather than clamped, and Check Settings refills
        /// the boxes from the device. The low limit is written before the high one; if the high
        /// write fails, the new low limit stays on the device. E.g. 0 and 50 are sent, while 50 and
        /// 50 are refused with nothing sent.
        /// </summary>
        private void button_SetModulTempThresh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_ModulTempMinThersh.Text == "" || textBox_ModulTempMaxThersh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_ModulTempMinThersh.Text, out var value1))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_ModulTempMaxThersh.Text, out var value2))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                if (value1 < -5 || value2 < -5 || value1 > 55 || value2 > 55)
                {
                    textBox6.AppendText("Please set the value between -5 and 55 °C " + Environment.NewLine);
                    button_GetSettings.PerformClick();
                    return;
                }
                if (value1 < value2)
                {
                    if (EDFA.SetModuleTempLowThreshold(value1))
                    {
                        if (EDFA.SetModuleTempHighThreshold(value2))
                        {
                            textBox6.AppendText("Set Module Temp Thershold: Success" + Environment.NewLine);
                        }
                        else
                        {
                            textBox6.AppendText("Set Maximum Module Temp Thershold: Failure" + Environment.NewLine);
                        }
                    }
                    else
                    {
                        textBox6.AppendText("Set Minimum Module Temp Thershold: Failure" + Environment.NewLine);
                    }
                }
                else
                {
                    textBox6.AppendText("The minimum value should be less then the maximum value" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Same rules and order as the module temperature thresholds, applied to the pump
        /// temperature pair; e.g. -10 and 40 is out of range, so nothing is sent and the boxes are
        /// re-read.
        /// </summary>
        private void button_SetPumpTempThresh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_PumpTempMinThersh.Text == "" || textBox_PumpTempMaxThersh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_PumpTempMinThersh.Text, out var value1))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                if (!float.TryParse(textBox_PumpTempMaxThersh.Text, out var value2))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                if (value1 < -5 || value2 < -5 || value1 > 55 || value2 > 55)
                {
                    textBox6.AppendText("Please set the value between -5 and 55 °C " + Environment.NewLine);
                    button_GetSettings.PerformClick();
                    return;
                }
                if (value1 < value2)
                {
                    if (EDFA.SetPumpTempLowThreshold(value1))
                    {
                        if (EDFA.SetPumpTempHighThreshold(value2))
                        {
                            textBox6.AppendText("Set Pump Temp Thershold: Success" + Environment.NewLine);
                        }
                        else
                        {
                            textBox6.AppendText("Set Maximum Pump Temp Thershold: Failure" + Environment.NewLine);
                        }
                    }
                    else
                    {
                        textBox6.AppendText("Set Minimum Pump Temp Thershold: Failure" + Environment.NewLine);
                    }
                }
                else
                {
                    textBox6.AppendText("The minimum value should be less then the maximum value" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Clamps to 0..1200 mA before sending; e.g. 1500 is sent as 1200, and the box then shows
        /// "1200".
        /// </summary>
        private void button_SetPumpCurrentThersh_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_PumpCurrentThersh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }

                if (!float.TryParse(textBox_PumpCurrentThersh.Text, out var value))
                {
                    textBox6.AppendText("The field should contain only number value" + Environment.NewLine);
                    return;
                }
                value = CheckValueLimits(value, 0, 1200, "mA");
                if (EDFA.SetPumpCurrentThreshold(value))
                {
                    textBox6.AppendText("Set Pump Current Threshold: Success" + Environment.NewLine);
                    textBox_PumpCurrentThersh.Text = value.ToString();
                }
                else
                {
                    textBox6.AppendText("Set Pump Current Threshold: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Clamps a value to [_minValue, _maxValue] and logs which limit was applied, testing the
        /// maximum first. E.g. (25, -8, 20, "dBm") logs "The maximum possible Value is: 20dBm" and
        /// returns 20, and (-40, -31, -5, "dBm") returns -31. In-range values come back unchanged
        /// with no log line. The units text is appended as given, so callers include any leading
        /// space.
        /// </summary>
        private float CheckValueLimits(float _value, float _minValue, float _maxValue, string units)
        {
            if (_value > _maxValue)
            {
                textBox6.AppendText("The maximum possible Value is: " + _maxValue + units + Environment.NewLine);
                return _maxValue;
            }
            else
            {
                if (_value < _minValue)
                {
                    textBox6.AppendText("The minimum possible Value is: " + _minValue + units + Environment.NewLine);
                    return _minValue;
                }
            }
            return _value;
        }

        #region Control_mode_location
        /// <summary>
        /// The three mode views enable only the inputs of the active mode and give its label
        /// label2's colour, while the other two labels turn black. They change controls only and
        /// send nothing.
        /// </summary>
        private void APCWiew()
        {
            label5.ForeColor = label2.ForeColor;
            label6.ForeColor = Color.FromArgb(0, 0, 0);
            label_SetGain.ForeColor = Color.FromArgb(0, 0, 0);
            textBox_SetdBm.Enabled = true;
            button_SetdBm.Enabled = true;
            textBox_CurrentValue.Enabled = false;
            button_CurrentSet.Enabled = false;
            textBox_SetGain.Enabled = false;
            button_SetGain.Enabled = false;
        }

        private void ACCWiew()
        {
            label6.ForeColor = label2.ForeColor;
            label5.ForeColor = Color.FromArgb(0, 0, 0);
            label_SetGain.ForeColor = Color.FromArgb(0, 0, 0);
            textBox_SetdBm.Enabled = false;
            button_SetdBm.Enabled = false;
            textBox_CurrentValue.Enabled = true;
            button_CurrentSet.Enabled = true;
            textBox_SetGain.Enabled = false;
            button_SetGain.Enabled = false;
        }

        private void GAINWiew()
        {
            label_SetGain.ForeColor = label2.ForeColor;
            label5.ForeColor = Color.FromArgb(0, 0, 0);
            label6.ForeColor = Color.FromArgb(0, 0, 0);
            textBox_SetdBm.Enabled = false;
            button_SetdBm.Enabled = false;
            textBox_CurrentValue.Enabled = false;
            button_CurrentSet.Enabled = false;
            textBox_SetGain.Enabled = true;
            button_SetGain.Enabled = true;
        }
        #endregion Control_mode_location

        #region ViewModeONModelSelect
        /// <summary>
        /// EDFA-L and EDFA-N layout: all three modes, the threshold group, a taller form and the
        /// default sizes. Gain control is appended here to the two items the model handler has just
        /// added, so this has to run after that reset.
        /// </summary>
        private void EdflLView()
        {
            comboBox_Mode.Items.Add("Gain control");
            button_lockSettings.Visible = false;
            ShowGainMode();
            ShowACCMode();
            ShowAPCMode();
            comboBox_Mode.Enabled = true;
            myGroupBox6.Visible = true;
            this.Size = new(721, 680);
            button_factorySettings.Visible = false;
            myGroupBox7.Visible = false;
            SetDefaultSizes();
            textBox_CurrentValue.Visible = true;
            button_CurrentSet.Visible = true;
            label6.Visible = true;
            label6.Text = "Set Current(mA)";

        }

        /// <summary>
        /// EDFA-H layout, also used at start-up: power and current modes only, no threshold group,
        /// default sizes.
        /// </summary>
        private void EdflHView()
        {
            button_lockSettings.Visible = true;
            HideGainMode();
            ShowACCMode();
            ShowAPCMode();
            comboBox_Mode.Enabled = true;
            myGroupBox6.Visible = false;
            this.Size = new(721, 559);
            button_factorySettings.Visible = false;
            myGroupBox7.Visible = false;
            SetDefaultSizes();
            textBox_CurrentValue.Visible = true;
            button_CurrentSet.Visible = true;
            label6.Visible = true;
            label6.Text = "Set Current(mA)";
        }

        /// <summary>
        /// EDFA-SP runs in power control only: the mode box is disabled and the current and gain
        /// inputs are hidden. The compact sizes then stack the groups 3 pixels apart: with the
        /// parameter group at y 127 and 119 high, the log group moves to 127 + 119 + 3 = 249, and
        /// the hidden limits group to 249 + 212 + 3 = 464.
        /// </summary>
        private void EdflSPView()
        {
            button_lockSettings.Visible = true;
            HideGainMode();
            HideACCMode();
            ShowAPCMode();
            comboBox_Mode.Enabled = false;
            myGroupBox6.Visible = false;
            button_factorySettings.Visible = false;
            myGroupBox7.Visible = false;
            button_Clear.Visible = false;
            button_lockSettings.Visible = false;
            Size = new(721, 520);

            textBox_Status.Size = new(textBox_Status.Size.Width, 303);     //Локальный статус
            myGroupBox2.Size = new(myGroupBox2.Size.Width, (334));
            myGroupBox4.Size = new(myGroupBox4.Size.Width, 119);
            myGroupBox3.Location = new(
                myGroupBox3.Location.X,
                (myGroupBox4.Location.Y + myGroupBox4.Size.Height + 3));
            myGroupBox7.Location = new(
                myGroupBox7.Location.X,
                (myGroupBox3.Location.Y + myGroupBox3.Size.Height + 3));
        }

        /// <summary>
        /// EDFA-C layout: default sizes, save button shown, no threshold group, power and current
        /// modes, and both pump buttons enabled. label6 moves to x 296, and the power and current
        /// labels are both coloured like label2.
        /// </summary>
        private void EdflCView()
        {
            this.Size = new(721, 559);
            SetDefaultSizes();
            button_lockSettings.Visible = true;
            myGroupBox6.Visible = false;
            label6.Location = new(296, 60);
            ShowACCMode();
            ShowAPCMode();
            HideGainMode();
            button_factorySettings.ForeColor = button_SetdBm.ForeColor;
            label5.ForeColor = label2.ForeColor;
            label6.ForeColor = label2.ForeColor;
            button_PumpOFF.Enabled = true;
            button_PumpON.Enabled = true;
            button_factorySettings.Visible = false;
            myGroupBox7.Visible = false;
            comboBox_Mode.Enabled = true;
        }

        /// <summary>
        /// The Hide/Show pairs toggle the visibility of one mode's input, its Set button and its
        /// label together.
        /// </summary>
        private void HideGainMode()
        {
            button_SetGain.Visible = false;
            textBox_SetGain.Visible = false;
            label_SetGain.Visible = false;
        }

        private void ShowGainMode()
        {
            button_SetGain.Visible = true;
            textBox_SetGain.Visible = true;
            label_SetGain.Visible = true;
        }

        private void HideACCMode()
        {
            textBox_CurrentValue.Visible = false;
            button_CurrentSet.Visible = false;
            label6.Visible = false;
        }

        private void ShowACCMode()
        {
            textBox_CurrentValue.Visible = true;
            button_CurrentSet.Visible = true;
            label6.Visible = true;
        }

        private void ShowAPCMode()
        {
            textBox_SetdBm.Visible = true;
            button_SetdBm.Visible = true;
            label5.Visible = true;
        }

        private void HideAPCMode()
        {
            textBox_SetdBm.Visible = false;
            button_SetdBm.Visible = false;
            label5.Visible = false;
        }

        /// <summary>
        /// Shows the dBm/mW selector and drops the unit from the power label, since the selector
        /// now supplies the unit.
        /// </summary>
        private void Enable_mW_Wiew()
        {
            comboBox_PowerUnits.Enabled = true;
            comboBox_PowerUnits.Visible = true;
            label5.Text = "Set Power";
        }
        /// <summary>
        /// Hides the selector and names dBm in the label. The selector index itself is left as it
        /// is, and PowerSet ignores it unless the device reports mW support.
        /// </summary>
        private void Only_dBm_Wiew()
        {
            comboBox_PowerUnits.Enabled = false;
            comboBox_PowerUnits.Visible = false;
            label5.Text = "Set Power(dBm)";
        }

        /// <summary>
        /// EDFA-M layout: no gain mode or threshold inputs, save and Clear hidden, and the
        /// read-only limits group shown. The compact sizes put the log group at 249 and the limits
        /// group at 249 + 212 + 3 = 464, under the log group.
        /// </summary>
        private void EdflMView()
        {
            ShowACCMode();
            ShowAPCMode();
            HideGainMode();
            comboBox_Mode.Enabled = true;
            myGroupBox6.Visible = false;
            button_lockSettings.Visible = false;
            myGroupBox7.Visible = true;
            button_Clear.Visible = false;
            textBox_Threshold1.BackColor = Color.FromArgb(32, 70, 130);
            textBox_Threshold2.BackColor = Color.FromArgb(32, 70, 130);

            textBox_CurrentValue.Visible = true;
            button_CurrentSet.Visible = true;
            label6.Visible = true;
            label6.Text = "Set Current(mA)";


            Size = new(721, 610);
            textBox_Status.Size = new(textBox_Status.Size.Width, 303);     //Локальный статус
            myGroupBox2.Size = new(myGroupBox2.Size.Width, (334));
            myGroupBox4.Size = new(myGroupBox4.Size.Width, 119);
            myGroupBox3.Location = new(
                myGroupBox3.Location.X,
                (myGroupBox4.Location.Y + myGroupBox4.Size.Height + 3));
            myGroupBox7.Location = new(
                myGroupBox7.Location.X,
                (myGroupBox3.Location.Y + myGroupBox3.Size.Height + 3));
        }
        /// <summary>
        /// EDFA-PM uses the same compact stacking as EDFA-M but keeps the limits group hidden in a
        /// shorter, 530-high form. It does not touch the units selector, which the model handler
        /// also leaves alone for this model.
        /// </summary>
        private void EdflPMView()
        {
            ShowACCMode();
            ShowAPCMode();
            HideGainMode();
            comboBox_Mode.Enabled = true;
            myGroupBox6.Visible = false;
            button_lockSettings.Visible = false;
            myGroupBox7.Visible = false;
            button_Clear.Visible = false;
            textBox_Threshold1.BackColor = Color.FromArgb(32, 70, 130);
            textBox_Threshold2.BackColor = Color.FromArgb(32, 70, 130);

            textBox_CurrentValue.Visible = true;
            button_CurrentSet.Visible = true;
            label6.Visible = true;
            label6.Text = "Set Current(mA)";

            Size = new(721, 530);
            textBox_Status.Size = new(textBox_Status.Size.Width, 303);     //Локальный статус
            myGroupBox2.Size = new(myGroupBox2.Size.Width, (334));
            myGroupBox4.Size = new(myGroupBox4.Size.Width, 119);
            myGroupBox3.Location = new(
                myGroupBox3.Location.X,
                (myGroupBox4.Location.Y + myGroupBox4.Size.Height + 3));
            myGroupBox7.Location = new(
                myGroupBox7.Location.X,
                (myGroupBox3.Location.Y + myGroupBox3.Size.Height + 3));

        }

        /// <summary>
        /// Restores the tall layout used by EDFA-H, EDFA-L and EDFA-C: the parameter group 159
        /// high, the log group at 127 + 159 + 3 = 289, and the status group 212 + 159 + 3 = 374
        /// high. These match the designer values, so switching back from a compact layout undoes
        /// it. The limits group is not moved.
        /// </summary>
        private void SetDefaultSizes()
        {
            textBox_Status.Size = new(textBox_Status.Size.Width, 343);     //Локальный статус
            myGroupBox4.Size = new(myGroupBox4.Size.Width, 159);
            myGroupBox3.Location = new(
                myGroupBox3.Location.X,
                (myGroupBox4.Location.Y + myGroupBox4.Size.Height + 3));
            myGroupBox2.Size = new(
                myGroupBox2.Size.Width,
                (myGroupBox3.Size.Height + myGroupBox4.Size.Height + 3));

        }
        #endregion ViewModeONModelSelect

        /// <summary>
        /// Sends the factory-restore command and, on success, re-reads the settings so every box
        /// shows the restored values. It stops with "Field is empty" when the output LOS threshold
        /// box is blank.
        /// </summary>
        private void button_factorySettings_Click(object sender, EventArgs e)
        {
            if (EDFA.IsConnected)
            {
                if (textBox_OutputPwrLOSThresh.Text == "")
                {
                    textBox6.AppendText("Field is empty" + Environment.NewLine);
                    return;
                }
                if (EDFA.RestoreFactorySettings())
                {
                    textBox6.AppendText("Restore Factory Settings: Success" + Environment.NewLine);
                    button_GetSettings.PerformClick();
                }
                else
                {
                    textBox6.AppendText("Restore Factory Settings: Failure" + Environment.NewLine);
                }
            }
            else
            {
                textBox6.AppendText("Port not connected" + Environment.NewLine);
            }
        }

        /// <summary>
        /// Application.Exit closes all open forms, which raises FormClosing here and so stops the
        /// timer.
        /// </summary>
        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        /// <summary>
        /// The File item starts Silver from the designer; it turns black while its menu is open and
        /// LightGray after the menu closes.
        /// </summary>
        private void fileToolStripMenuItem_DropDownOpened(object sender, EventArgs e)
        {
            ((ToolStripMenuItem)sender).ForeColor = Color.Black;
        }

        private void fileToolStripMenuItem_DropDownClosed(object sender, EventArgs e)
        {
            ((ToolStripMenuItem)sender).ForeColor = Color.LightGray;
        }

        /// <summary>
        /// Each click shows a new, modeless login form. Only its LoginSuccessfulEvent reveals the
        /// Calibration button, after which that handler closes the login form.
        /// </summary>
        private void factoryModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            LoginForm newLoginForm = new LoginForm();
            newLoginForm.LoginSuccessfulEvent += LoginForm_LoginSuccessful;
            newLoginForm.Show();
        }

        void LoginForm_LoginSuccessful(object sender, EventArgs e)
        {
            button_calibration.Visible = true;
            ((LoginForm)sender).Close();
        }

        /// <summary>
        /// Opens a modeless calibration window against the main form's right edge at the same top;
        /// e.g. a form at x 100 that is 721 wide puts it at x 821.
        /// </summary>
        private void button_calibration_Click(object sender, EventArgs e)
        {
            CalibrationForm calibrationForm = new CalibrationForm();
            calibrationForm.Location = new Point(Location.X + this.Size.Width, Location.Y);
            calibrationForm.Show();
        }

        /// <summary>
        /// Changing units re-reads the settings, so the boxes are refilled after the switch.
        /// </summary>
        private void comboBox_PowerUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            button_GetSettings.PerformClick();
        }
    }
}
