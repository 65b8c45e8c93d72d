using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using AmplifierStandIn;
using Xunit;

namespace EDFA_GUI.Tests
{
    public class ControlTests
    {
        /// <summary>
        /// FamilyM stores the raw value of its power command in TargetTenths, so a stored 210 reads
        /// as 21; every other family is read from PowerTarget.
        /// </summary>
        private static float Power(Amplifier device) => device is FamilyM m ? m.TargetTenths / 10f : device.PowerTarget;

        /// <summary>
        /// The set-point is changed on the device after connect, so only Check Settings can bring
        /// it into the box. On EDFA-SP it travels as tenths in the serial reply, so 31 becomes 310
        /// at byte 10. FamilyM's settings reply sends TargetTenths rather than PowerTarget.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", 18.5f, "18.5")]
        [InlineData("H", "EDFA-H", 28f, "28")]
        [InlineData("C", "EDFA-C", 13f, "13")]
        [InlineData("SP", "EDFA-SP", 31f, "31")]
        public void Check_Settings_fills_the_power_set_point_from_the_device(string family, string model, float target, string shown)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    ui.Device<Amplifier>().PowerTarget = target;
                    ui.Click("button_GetSettings");
                    Assert.Equal(shown, ui.Find<TextBox>("textBox_SetdBm").Text);
                    // EndsWith makes the success line the last one logged, so no later step of
                    // Check Settings logged anything after it.
                    Assert.EndsWith("Check Settings: Success" + Environment.NewLine, ui.Log);
                }
            });
        }

        [Fact]
        public void Check_Settings_of_EDFA_M_fills_its_two_threshold_text_boxes()
        {
            Session.Run(() =>
            {
                using (var ui = new Session("M", "EDFA-M"))
                {
                    ui.ConnectAndWait();
                    // Set after connect, so only Check Settings can show it. ThresholdsReply sends
                    // -125 in four big-endian bytes, the top two being 0xFF. The 6000 and 300
                    // lines are its fifth and first fixed values.
                    ui.Device<FamilyM>().InputLosThreshold = -12.5f;
                    ui.Click("button_GetSettings");
                    Assert.Contains("Input threshold                 -12.5 dBm", ui.Find<TextBox>("textBox_Threshold2").Text);
                    Assert.Contains("Max pump-1 current       6000 mA", ui.Find<TextBox>("textBox_Threshold2").Text);
                    Assert.Contains("Max pre-pump current        300 mA", ui.Find<TextBox>("textBox_Threshold1").Text);
                }
            });
        }

        /// <summary>
        /// The new mode's set-point goes first (EDFA-C instead switches with the pump off and turns
        /// it back on), and only the new mode's entry stays enabled.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L")]
        [InlineData("H", "EDFA-H")]
        [InlineData("C", "EDFA-C")]
        [InlineData("M", "EDFA-M")]
        public void Control_mode_switches_between_power_and_current_control(string family, string model)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    var device = ui.Device<Amplifier>();
                    // On EDFA-M, 0x21 with value 1 sets ACC, and 0x23 stores the typed 2500 as
                    // Current.
                    ui.Type("textBox_CurrentValue", "2500");
                    ui.Mode("Current control");
                    Assert.Contains("Current Control Mode: Success", ui.Log);
                    Assert.Equal("ACC", device.Mode);
                    Assert.True(ui.Find<TextBox>("textBox_CurrentValue").Enabled);
                    Assert.False(ui.Find<TextBox>("textBox_SetdBm").Enabled);
                    // EDFA-C's current is not checked; its switch shows up as a logged pump-off
                    // with the pump back on afterwards.
                    if (family == "C")
                    {
                        Assert.Contains("Pump OFF: Success", ui.Log);
                        Assert.True(device.PumpOn);
                    }
                    else
                        Assert.Equal(2500f, device.Current);

                    ui.Type("textBox_SetdBm", "21");
                    ui.Mode("Power control");
                    Assert.Contains("Power Control Mode: Success", ui.Log);
                    Assert.Equal("APC", device.Mode);
                    Assert.False(ui.Find<TextBox>("textBox_CurrentValue").Enabled);
                    Assert.True(ui.Find<TextBox>("textBox_SetdBm").Enabled);
                    // On EDFA-M, 21 dBm is stored as 210 in TargetTenths, which Power turns back
                    // into 21.
                    if (family != "C")
                        Assert.Equal(21f, Power(device));
                }
            });
        }

        [Fact]
        public void Gain_control_on_EDFA_N_sets_the_gain_with_its_clamp()
        {
            Session.Run(() =>
            {
                using (var ui = new Session("L", "EDFA-N"))
                {
                    ui.ConnectAndWait();
                    ui.Mode("Gain control");
                    Assert.Contains("Set Gain control Mode: Success", ui.Log);
                    Assert.Equal("AGC", ui.Device<Amplifier>().Mode);
                    Assert.True(ui.Find<TextBox>("textBox_SetGain").Enabled);
                    Assert.False(ui.Find<TextBox>("textBox_SetdBm").Enabled);

                    ui.SetAndClick("textBox_SetGain", "25", "button_SetGain");
                    Assert.Contains("Set Gain: Success", ui.Log);
                    Assert.Equal(25f, ui.Device<Amplifier>().Gain);
                    // The gain reaches the panel only on a later status poll.
                    ui.NextTicks();
                    Assert.Contains("GAIN                   25 dB", ui.Status);

                    // 40 is over the limit, so it is clamped rather than refused: 33 is logged and
                    // sent.
                    ui.SetAndClick("textBox_SetGain", "40", "button_SetGain");
                    Assert.Contains("The maximum possible Value is: 33 dB", ui.Log);
                    Assert.Equal(33f, ui.Device<Amplifier>().Gain);
                }
            });
        }

        /// <summary>
        /// On EDFA-M, 30 is stored as 300 tenths and reported as 3000 hundredths (30.00) while the
        /// pump is on in APC. EDFA-C has no reading to check.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", "15", "Opt.Out            15.00 dBm")]
        [InlineData("H", "EDFA-H", "25", "Opt.Out            25.00 dBm")]
        [InlineData("C", "EDFA-C", "15", null)]
        [InlineData("M", "EDFA-M", "30", "Opt.Out            30.00 dBm")]
        [InlineData("SP", "EDFA-SP", "33", "Opt.Out            33 dBm")]
        public void Set_power_sends_the_target_and_the_output_follows(string family, string model, string value, string reading)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    ui.SetAndClick("textBox_SetdBm", value, "button_SetdBm");
                    Assert.EndsWith("Set Power: Success" + Environment.NewLine, ui.Log);
                    // Compared to one decimal place. On EDFA-SP, the 0x2E command carries 330,
                    // which is divided by 10 to give 33.
                    Assert.Equal(float.Parse(value), Power(ui.Device<Amplifier>()), 1);
                    // The output changes on a later status poll, so the check waits for it instead
                    // of reading once.
                    if (reading != null)
                        ui.WaitFor(() => ui.Status.Contains(reading), reading);
                }
            });
        }

        [Fact]
        public void Set_power_clamps_to_the_device_limits_and_refuses_empty_or_non_number_input()
        {
            Session.Run(() =>
            {
                using (var ui = new Session("L", "EDFA-L"))
                {
                    ui.ConnectAndWait();
                    // 40 is clamped rather than refused: the EDFA-L limit of 22.5 dBm is logged,
                    // sent and written back into the box.
                    ui.SetAndClick("textBox_SetdBm", "40", "button_SetdBm");
                    Assert.Contains("The maximum possible Value is: 22.5 dBm", ui.Log);
                    Assert.Equal(22.5f, ui.Device<Amplifier>().PowerTarget);
                    Assert.Equal("22.5", ui.Find<TextBox>("textBox_SetdBm").Text);

                    // Empty and non-number input are refused with their own messages and send
                    // nothing, so the set-point stays 22.5.
                    ui.SetAndClick("textBox_SetdBm", "", "button_SetdBm");
                    Assert.EndsWith("Field is empty" + Environment.NewLine, ui.Log);
                    ui.SetAndClick("textBox_SetdBm", "abc", "button_SetdBm");
                    Assert.EndsWith("The field should contain only number value" + Environment.NewLine, ui.Log);
                    Assert.Equal(22.5f, ui.Device<Amplifier>().PowerTarget);
                }
            });
        }

        /// <summary>
        /// On the EYDFA-33dBm unit the box is a power entry in mW: 1000 mW is carried as 750 and
        /// reads back as 999 mW.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", "800", "7000", "6000 mA", "Set Current:")]
        [InlineData("H", "EDFA-H", "4000", "9000", "8500 mA", "Set Current:")]
        [InlineData("C", "EDFA-C", "800", "1500", "1000 mA", "Set Current:")]
        [InlineData("M", "EDFA-M", "4000", "9999", "9000 mA", "Set Current:")]
        [InlineData("C33", "EDFA-C", "1000", "3000", "2100 mA", "Set Power:")]
        public void Set_pump_current_in_current_control_with_its_clamp(string family, string model, string value, string over, string maximum, string logged)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    // The EYDFA-33dBm box is a power entry, so it needs no switch to current
                    // control and logs Set Power, not Set Current.
                    if (family != "C33")
                        ui.Mode("Current control");
                    ui.SetAndClick("textBox_CurrentValue", value, "button_CurrentSet");
                    Assert.EndsWith(logged + " Success" + Environment.NewLine, ui.Log);
                    if (family == "C33")
                    {
                        Assert.Equal(750, ui.Device<FamilyC>().Raw33);
                        ui.WaitFor(() => ui.Status.Contains("Opt.Out            999.00mW"), "999 mW");
                    }
                    else
                        Assert.Equal(float.Parse(value), ui.Device<Amplifier>().Current);

                    // Over values are clamped to the family's maximum, e.g. 9999 becomes 9000 mA
                    // on EDFA-M.
                    ui.SetAndClick("textBox_CurrentValue", over, "button_CurrentSet");
                    Assert.Contains("The maximum possible Value is: " + maximum, ui.Log);
                }
            });
        }

        [Theory]
        [InlineData("L", "EDFA-L")]
        [InlineData("H", "EDFA-H")]
        [InlineData("C", "EDFA-C")]
        [InlineData("M", "EDFA-M")]
        [InlineData("SP", "EDFA-SP")]
        public void Pump_OFF_and_ON_switch_the_pump_and_the_button_colours(string family, string model)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    ui.Click("button_PumpOFF");
                    Assert.Contains("Pump OFF: Success", ui.Log);
                    Assert.False(ui.Device<Amplifier>().PumpOn);
                    Assert.Equal(Color.FromArgb(255, 128, 128), ui.Find<Button>("button_PumpOFF").BackColor);
                    // A status poll must not repaint the OFF button, so its colour is checked
                    // again after the next ticks.
                    ui.NextTicks();
                    Assert.Equal(Color.FromArgb(255, 128, 128), ui.Find<Button>("button_PumpOFF").BackColor);

                    ui.Click("button_PumpON");
                    Assert.Contains("Pump ON: Success", ui.Log);
                    Assert.True(ui.Device<Amplifier>().PumpOn);
                    Assert.Equal(Color.LightGreen, ui.Find<Button>("button_PumpON").BackColor);
                }
            });
        }

        [Fact]
        public void Pump_OFF_in_current_control_on_EDFA_L_saves_the_current_and_ON_restores_it_once()
        {
            Session.Run(() =>
            {
                using (var ui = new Session("L", "EDFA-L"))
                {
                    ui.ConnectAndWait();
                    var device = ui.Device<Amplifier>();
                    ui.Type("textBox_CurrentValue", "800");
                    ui.Mode("Current control");
                    // In current control, OFF saves the typed 800, sends 0 as the current, shows 0
                    // in the box and disables OFF.
                    ui.Click("button_PumpOFF");
                    Assert.Equal(0f, device.Current);
                    Assert.Equal("0", ui.Find<TextBox>("textBox_CurrentValue").Text);
                    Assert.False(ui.Find<Button>("button_PumpOFF").Enabled);

                    // ON sends the saved 800 back and re-enables OFF.
                    ui.Click("button_PumpON");
                    Assert.Equal(800f, device.Current);
                    Assert.Equal("800", ui.Find<TextBox>("textBox_CurrentValue").Text);
                    Assert.True(ui.Find<Button>("button_PumpOFF").Enabled);

                    // The saved value is used once: with the device changed to 300, a second ON
                    // sends nothing new and 300 stays.
                    device.Current = 300f;
                    ui.Click("button_PumpON");
                    Assert.Equal(300f, device.Current);

                    // The box is read in the user's number format; an empty box saves nothing.
                    CultureInfo culture = CultureInfo.CurrentCulture;
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    try
                    {
                        // Under de-DE the comma is the decimal separator, so 800,5 is saved as
                        // 800.5.
                        ui.SetAndClick("textBox_CurrentValue", "800,5", "button_CurrentSet");
                        ui.Click("button_PumpOFF");
                        ui.Click("button_PumpON");
                        Assert.Equal(800.5f, device.Current);
                    }
                    finally
                    {
                        // Restored in finally, so the rest of the test does not run under de-DE.
                        CultureInfo.CurrentCulture = culture;
                    }
                    // With an empty box, OFF still ends the log with success, and ON has no saved
                    // current to send, leaving 0.
                    ui.Type("textBox_CurrentValue", "");
                    ui.Click("button_PumpOFF");
                    Assert.EndsWith("Pump OFF: Success" + Environment.NewLine, ui.Log);
                    ui.Click("button_PumpON");
                    Assert.Equal(0f, device.Current);
                }
            });
        }

        [Theory]
        [InlineData("H", "EDFA-H")]
        [InlineData("C", "EDFA-C")]
        public void Save_Settings_to_Amplifier(string family, string model)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    Assert.True(ui.Find<Button>("button_lockSettings").Visible);
                    ui.Click("button_lockSettings");
                    Assert.Contains("Save Settings: Success", ui.Log);
                    Assert.True(family == "H" ? ui.Device<FamilyH>().Saved : ui.Device<FamilyC>().Saved);
                }
            });
        }

        [Fact]
        public void Clear_empties_the_set_points_and_enables_all_three_entries()
        {
            Session.Run(() =>
            {
                // EDFA-N is used so the gain entry and its button exist alongside the power and
                // current entries.
                using (var ui = new Session("L", "EDFA-N"))
                {
                    ui.ConnectAndWait();
                    ui.Click("button_Clear");
                    foreach (string box in new[] { "textBox_SetdBm", "textBox_CurrentValue", "textBox_SetGain" })
                    {
                        Assert.Equal("", ui.Find<TextBox>(box).Text);
                        Assert.True(ui.Find<TextBox>(box).Enabled);
                    }
                    Assert.True(ui.Find<Button>("button_CurrentSet").Enabled);
                    Assert.True(ui.Find<Button>("button_SetGain").Enabled);
                }
            });
        }
    }
}
