using System;
using System.Drawing;
using System.Windows.Forms;
using AmplifierStandIn;
using EDFA_LP;
using EDFA_NET6.Forms;
using Xunit;

namespace EDFA_GUI.Tests
{
    public class ThresholdAlarmTests
    {
        [Fact]
        public void Thresholds_of_EDFA_L_are_set_clamped_checked_and_read_back()
        {
            Session.Run(() =>
            {
                using (var ui = new Session("L", "EDFA-L"))
                {
                    ui.ConnectAndWait();
                    var device = ui.Device<FamilyL>();
                    // An out-of-range value is clamped, not refused. -40 is sent as the minimum
                    // -31, and later 25 becomes 20 and 1500 becomes 1200, as the device values
                    // show.
                    ui.SetAndClick("textBox_InputPwrLOSThresh", "-40", "button_InputPwrLOSThresh");
                    Assert.Contains("The minimum possible Value is: -31dBm", ui.Log);
                    Assert.Equal(-31f, device.InputLosThreshold);
                    ui.SetAndClick("textBox_OutputPwrLOSThresh", "25", "button_OutputPwrLOSThresh");
                    Assert.Contains("The maximum possible Value is: 20dBm", ui.Log);
                    Assert.Equal(20f, device.OutputLosThreshold);
                    ui.SetAndClick("textBox_NoOpticPwrLOSThresh", "-12.5", "button_NoOpticPwrLOSThresh");
                    Assert.Contains("Set No Optical Power LOS Thresh: Success", ui.Log);
                    Assert.Equal(-12.5f, device.NoOpticalPowerThreshold);
                    ui.SetAndClick("textBox_PumpCurrentThersh", "1500", "button_SetPumpCurrentThersh");
                    Assert.Contains("The maximum possible Value is: 1200mA", ui.Log);
                    Assert.Equal(1200f, device.PumpCurrentThreshold);

                    // The min box is only typed, because one button sends both temperature limits
                    // together.
                    ui.Type("textBox_ModulTempMinThersh", "-2");
                    ui.SetAndClick("textBox_ModulTempMaxThersh", "45", "button_SetModulTempThresh");
                    Assert.Contains("Set Module Temp Thershold: Success", ui.Log);
                    Assert.Equal(-2f, device.ModuleTempLow);
                    Assert.Equal(45f, device.ModuleTempHigh);
                    ui.Type("textBox_PumpTempMinThersh", "5");
                    ui.SetAndClick("textBox_PumpTempMaxThersh", "60", "button_SetPumpTempThresh");
                    // 60 lies outside -5 to 55, so nothing is sent and the max box is reset to 40.
                    // The device's low pump limit stays at 10, as asserted below.
                    Assert.Contains("Please set the value between -5 and 55 °C", ui.Log);
                    Assert.Equal("40", ui.Find<TextBox>("textBox_PumpTempMaxThersh").Text);
                    ui.Type("textBox_PumpTempMinThersh", "30");
                    ui.SetAndClick("textBox_PumpTempMaxThersh", "30", "button_SetPumpTempThresh");
                    // Equal minimum and maximum are refused, so the device keeps its low limit of
                    // 10.
                    Assert.Contains("The minimum value should be less then the maximum value", ui.Log);
                    Assert.Equal(10f, device.PumpTempLow);
                    // The min box still holds 30, so the pair 30 to 50 is sent; Get Settings later
                    // shows both values.
                    ui.SetAndClick("textBox_PumpTempMaxThersh", "50", "button_SetPumpTempThresh");
                    Assert.Contains("Set Pump Temp Thershold: Success", ui.Log);

                    ui.Type("textBox_InputPwrLOSThresh", "");
                    ui.Click("button_InputPwrLOSThresh");
                    // An empty field only logs "Field is empty" as its last line and sends
                    // nothing.
                    Assert.EndsWith("Field is empty" + Environment.NewLine, ui.Log);
                    // Get Settings fills the boxes from the device's stored values. They show the
                    // clamped numbers, such as -31 rather than -40, and the previously empty input
                    // box is filled again.
                    ui.Click("button_GetSettings");
                    Assert.Equal("-31", ui.Find<TextBox>("textBox_InputPwrLOSThresh").Text);
                    Assert.Equal("20", ui.Find<TextBox>("textBox_OutputPwrLOSThresh").Text);
                    Assert.Equal("-12.5", ui.Find<TextBox>("textBox_NoOpticPwrLOSThresh").Text);
                    Assert.Equal("1200", ui.Find<TextBox>("textBox_PumpCurrentThersh").Text);
                    Assert.Equal("-2", ui.Find<TextBox>("textBox_ModulTempMinThersh").Text);
                    Assert.Equal("30", ui.Find<TextBox>("textBox_PumpTempMinThersh").Text);
                    Assert.Equal("50", ui.Find<TextBox>("textBox_PumpTempMaxThersh").Text);
                }
            });
        }

        /// <summary>
        /// A low input raises the device's alarm (EDFA-H: the window's own), the box turns red and
        /// one message box appears for the change, not one per tick; back up, "No Alarms".
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", -30f, "Input Power Low")]
        [InlineData("H", "EDFA-H", -12f, "Input too LOW")]
        [InlineData("C", "EDFA-C", -25f, "Input power abnormal")]
        [InlineData("M", "EDFA-M", -15f, "Input LOS")]
        [InlineData("SP", "EDFA-SP", -2f, "Low Input")]
        public void A_low_input_shows_the_alarm_once_and_clears_when_the_input_returns(string family, string model, float low, string alarm)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    var status = ui.Find<TextBox>("textBox_Status");
                    // RGB 32, 70, 130 is the panel's normal colour; the test expects 255, 0, 0
                    // while the alarm is active.
                    Assert.Equal(Color.FromArgb(32, 70, 130), status.BackColor);
                    // Kept so the input can be restored afterwards.
                    float normal = ui.Device<Amplifier>().InputPower;

                    ui.Device<Amplifier>().InputPower = low;
                    // WaitFor pumps the message loop, so the status timer reads the changed device
                    // until the alarm text appears.
                    ui.WaitFor(() => ui.Status.Contains(alarm), alarm);
                    // Extra refreshes run while the alarm persists. AlarmBoxes staying at 1 shows
                    // that the box follows the change, not each tick.
                    ui.NextTicks();
                    Assert.Equal(1, ui.AlarmBoxes);
                    Assert.Equal(Color.FromArgb(255, 0, 0), status.BackColor);

                    ui.Device<Amplifier>().InputPower = normal;
                    ui.WaitFor(() => !ui.Status.Contains(alarm), "the alarm to clear");
                    // The "No Alarms" line is not expected for the H family.
                    if (family != "H")
                        Assert.Contains("ALARM:        No Alarms", ui.Status);
                    Assert.Equal(Color.FromArgb(32, 70, 130), status.BackColor);
                    // Clearing the alarm raises no further box.
                    Assert.Equal(1, ui.AlarmBoxes);
                }
            });
        }

        /// <summary>
        /// a = 0.01, b = 0.9, c = 1: the set-point 25 reaches the device as 29.75 (held as 297
        /// tenths), and its output 29.7 reads back through the inverse as 24.96.
        /// </summary>
        [Fact]
        public void Calibration_window_sets_the_coefficients_that_EDFA_M_applies_to_set_points_and_readings()
        {
            try
            {
                Session.Run(() =>
                {
                    using (var ui = new Session("M", "EDFA-M"))
                    {
                        ui.ConnectAndWait();
                        // The factory login makes the calibration button usable.
                        ui.Menu("factoryModeToolStripMenuItem");
                        var login = Session.OpenForm<LoginForm>();
                        login.Controls.Find("textBox_Password", true)[0].Text = "factory";
                        ((Button)login.Controls.Find("button_Login", true)[0]).PerformClick();
                        ui.Click("button_calibration");
                        var calibration = Session.OpenForm<CalibrationForm>();
                        Func<string, Control> field = name => calibration.Controls.Find(name, true)[0];
                        var set = (Button)field("button_SetCalibration");

                        field("textBox_a").Text = "0.01";
                        set.PerformClick();
                        // With only a filled in, the empty b and c give "Field is empty". A
                        // non-numeric c gives the number message next, and success comes only when
                        // all three parse.
                        Assert.Equal("Field is empty", field("label_Message").Text);
                        field("textBox_b").Text = "0.9";
                        field("textBox_c").Text = "one";
                        set.PerformClick();
                        Assert.Equal("The field should contain only number value", field("label_Message").Text);
                        field("textBox_c").Text = "1";
                        set.PerformClick();
                        Assert.Equal("Set Calibration: Success", field("label_Message").Text);
                        calibration.Close();

                        ui.SetAndClick("textBox_SetdBm", "25", "button_SetdBm");
                        // 29.75 equals 0.01·25² + 0.9·25 + 1, and the device holds it as 297
                        // tenths rather than 298.
                        Assert.Equal(297, ui.Device<FamilyM>().TargetTenths);
                        // 24.96 is the positive root of 0.01x² + 0.9x + 1 = 29.7, so the displayed
                        // reading maps the device's output back through the same coefficients.
                        ui.WaitFor(() => ui.Status.Contains("Opt.Out            24.96 dBm"), "the calibrated output");
                    }
                });
            }
            finally
            {
                // The coefficients are static; without this reset the calibration would apply to
                // later tests.
                BaseAmplifier.SetCalibration(0, 1, 0);
            }
        }
    }
}
