/*
 * Tests start-up and factory features. The program's real entry point is run while a timer
 * inspects the window and then exits it. Model names are mapped to driver classes. The
 * factory-mode login is checked, and a calibration file entry is applied to an EDFA-PM unit. Tests
 * that touch the window go through Session.Run, so they share the one UI thread. The calibration
 * test writes the file that XmlParser reads, and its finally block deletes the file and resets the
 * static coefficients, because both outlive the test.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EDFA_LP;
using EDFA_NET6;
using EDFA_NET6.Forms;
using EYDFA_UART_Protocol_V2;
using Xunit;

namespace EDFA_GUI.Tests
{
    public class StartTests
    {
        [Fact]
        public void Main_opens_the_window_with_the_seven_models_File_shows_a_black_caption_while_open_and_Exit_closes_it()
        {
            Session.Run(() =>
            {
                string[] models = null;
                string log = null;
                bool saveVisible = false;
                Color openedColor = Color.Empty, closedColor = Color.Empty;
                // The entry point runs its own message loop and returns only when the window
                // closes. The checks therefore sit on a Forms timer that fires inside that loop
                // after 500 ms and ends it by clicking Exit.
                var check = new Timer { Interval = 500 };
                check.Tick += (sender, e) =>
                {
                    // Stopped first, so the tick that exits the program runs only once.
                    check.Stop();
                    var form = Session.OpenForm<Form1>();
                    models = ((ComboBox)form.Controls.Find("comboBox_Model", true)[0]).Items.Cast<string>().ToArray();
                    log = form.Controls.Find("textBox6", true)[0].Text;
                    saveVisible = form.Controls.Find("button_lockSettings", true)[0].Visible;
                    var file = (ToolStripMenuItem)((MenuStrip)form.Controls.Find("menuStrip1", true)[0]).Items["fileToolStripMenuItem"];
                    // The caption colour is sampled once while the drop-down is shown and once
                    // after it is hidden; the asserts expect black and then light gray.
                    file.ShowDropDown();
                    openedColor = file.ForeColor;
                    file.HideDropDown();
                    closedColor = file.ForeColor;
                    file.DropDownItems["exitToolStripMenuItem"].PerformClick();
                };
                check.Start();
                // The null argument list fits a Main without parameters. The call blocks until
                // Exit ends the loop.
                typeof(Form1).Assembly.EntryPoint.Invoke(null, null);
                check.Dispose();

                // The asserts run after the loop returns, on values the tick captured, so that no
                // failure is thrown from inside the program's message loop.
                Assert.Equal(new[] { "EDFA-H", "EDFA-L", "EDFA-C", "EDFA-M", "EDFA-PM", "EDFA-N", "EDFA-SP" }, models);
                Assert.Contains("Please select type of Amplifier", log);
                Assert.True(saveVisible, "the EDFA-H layout shows Save Settings");
                Assert.Equal(Color.Black, openedColor);
                Assert.Equal(Color.LightGray, closedColor);
                // Null here means Exit closed the window.
                Assert.Null(Session.OpenForm<Form1>());
            });
        }

        [Fact]
        public void CreateAmplifier_picks_the_driver_of_every_named_model()
        {
            // Several names share one driver: EDFA-N and EDFL use Amplifier_L, and EDFA-PM and
            // EDFA-T use Amplifier_M. Only the class name is compared.
            var expected = new[]
            {
                ("EDFA-L", "Amplifier_L"), ("EDFA-N", "Amplifier_L"), ("EDFL", "Amplifier_L"), ("EDFA-H", "Amplifier_H"),
                ("EDFA-C", "Amplifier_C"), ("EDFA-M", "Amplifier_M"), ("EDFA-PM", "Amplifier_M"), ("EDFA-SP", "Amplifier_SP"),
                ("EYDFA-A-H", "Amplifier_A_MSA"), ("EDFA-PA", "Amplifier_PA"), ("EDFA-T", "Amplifier_M"),
                ("YTFA-BH", "Amplifier_BL_BH"), ("YTFA-BL", "Amplifier_BL_BH"), ("EDFA-BL", "Amplifier_BL_BH")
            };
            foreach (var (model, driver) in expected)
                Assert.Equal(driver, BaseAmplifier.CreateAmplifier(model).GetType().Name);
            // An unknown model yields null, not an exception.
            Assert.Null(BaseAmplifier.CreateAmplifier("EDFA-X"));
        }

        [Fact]
        public void Factory_mode_login_refuses_a_wrong_password_and_the_right_one_shows_Calibration()
        {
            Session.Run(() =>
            {
                // Neither a device nor a model is needed, because only the menu and the login form
                // are tested.
                using (var ui = new Session(null, null))
                {
                    ui.Menu("factoryModeToolStripMenuItem");
                    var login = Session.OpenForm<LoginForm>();
                    var password = (TextBox)login.Controls.Find("textBox_Password", true)[0];
                    var button = (Button)login.Controls.Find("button_Login", true)[0];
                    var message = login.Controls.Find("label_Message", true)[0];

                    // The login is submitted three times: empty, wrong and right. The calibration
                    // button stays hidden until the right password is entered, and the login form
                    // is disposed afterwards.
                    button.PerformClick();
                    Assert.Equal("Field is empty", message.Text);
                    password.Text = "guess";
                    button.PerformClick();
                    Assert.Equal("Wrong password", message.Text);
                    Assert.False(ui.Find<Button>("button_calibration").Visible);

                    password.Text = "factory";
                    button.PerformClick();
                    Assert.True(ui.Find<Button>("button_calibration").Visible);
                    Assert.True(login.IsDisposed);
                }
            });
        }

        /// <summary>
        /// The file's limits replace the model's, its mW flag shows the unit selector, and its
        /// coefficient c shows in the readings: the device's 25.00 dBm reads 24.5.
        /// </summary>
        [Fact]
        public void A_calibration_file_entry_sets_limits_mW_units_and_coefficients_of_an_EDFA_PM_unit()
        {
            // Written before the session starts, so the entry is in the file when the form
            // connects. MinPower and MaxPower set the dBm limits checked below.
            File.WriteAllText(XmlParser.FileName,
                "<Calibration><Device Type=\"EDFA-PM\" SN=\"X5020001\" a=\"0\" b=\"1\" c=\"0.5\" input_c=\"0\" " +
                "MinPower=\"10\" MaxPower=\"24\" MinCurrent=\"200\" MaxCurrent=\"5000\" mW=\"true\" /></Calibration>");
            try
            {
                Session.Run(() =>
                {
                    using (var ui = new Session("M", "EDFA-PM"))
                    {
                        ui.ConnectAndWait();
                        Assert.Contains("Opt.Out            24.50 dBm", ui.Status);
                        var units = ui.Find<ComboBox>("comboBox_PowerUnits");
                        Assert.True(units.Visible);

                        // 30 exceeds MaxPower 24, so the log reports the limit. The device ends at
                        // 245 tenths, which is the 24 limit plus c = 0.5.
                        ui.SetAndClick("textBox_SetdBm", "30", "button_SetdBm");
                        Assert.Contains("The maximum possible Value is: 24 dBm", ui.Log);
                        Assert.Equal(245, ui.Device<AmplifierStandIn.FamilyM>().TargetTenths);

                        // Index 1 switches the entry box to mW. The 24 dBm limit then appears as
                        // 10^(24/10), about 251.19 mW, and an over-limit 1000 leaves the target at
                        // 245.
                        units.SelectedIndex = 1;
                        ui.SetAndClick("textBox_SetdBm", "1000", "button_SetdBm");
                        Assert.Contains("The maximum possible Value is: 251.18", ui.Log);
                        Assert.Equal(245, ui.Device<AmplifierStandIn.FamilyM>().TargetTenths);
                        // 100 mW is 20 dBm; adding c = 0.5 gives 20.5, held as 205 tenths, while
                        // the box keeps the mW text.
                        ui.SetAndClick("textBox_SetdBm", "100", "button_SetdBm");
                        Assert.Equal(205, ui.Device<AmplifierStandIn.FamilyM>().TargetTenths);
                        Assert.Equal("100", ui.Find<TextBox>("textBox_SetdBm").Text);
                    }
                });
            }
            finally
            {
                // The file and the static coefficients would otherwise carry into later tests.
                File.Delete(XmlParser.FileName);
                BaseAmplifier.SetCalibration(0, 1, 0);
            }
        }
    }
}
