using System.Linq;
using System.Windows.Forms;
using AmplifierStandIn;
using EDFA_LP;
using Xunit;

namespace EDFA_GUI.Tests
{
    public class ConnectTests
    {
        /// <summary>
        /// The pn column is what the panel prints after Model:, not the raw part number: FamilyM
        /// sends EDFA-M33-FC-APC1, whose characters 7 and 8 give 33, hence EDFA-33dBm. Its reading
        /// comes from OutputHundredths, which turns TargetTenths 250 into 2500 hundredths while the
        /// pump is on in APC, printed as 25.00.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", "EDFA-22dBm", "PumpPower", "Opt.Out            20.00 dBm")]
        [InlineData("L", "EDFA-N", "EDFA-L-C22-FC-APC1", "GAIN", "Opt.IN               -3 dBm")]
        [InlineData("H", "EDFA-H", "EYDFA-33-HP", "Sub Out", "BIAS-2               400 mA")]
        [InlineData("C", "EDFA-C", "EDFA-20dBm", "LaserTemp-1", "Opt.IN               -5 dBm")]
        [InlineData("C33", "EDFA-C", "EYDFA-33dBm", "Pump 2", "Opt.Out            999.00mW")]
        [InlineData("M", "EDFA-M", "EDFA-33dBm", "PreAmp Curr", "Opt.Out            25.00 dBm")]
        [InlineData("M", "EDFA-PM", "EDFA-33dBm", "LaserTemp-1", "Opt.IN               10.5 dBm")]
        [InlineData("SP", "EDFA-SP", "EDFA - PM 37dBm", "Pump Power", "Opt.Out            30 dBm")]
        public void Connect_reads_identity_and_settings_and_the_status_panel_shows_the_model(string family, string model, string pn, string line, string reading)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    Assert.Contains("Port connected", ui.Log);
                    Assert.Contains("Get Sn/Model Success", ui.Log);
                    Assert.Contains("Check Settings: Success", ui.Log);
                    Assert.DoesNotContain("Error getting Pump status", ui.Log);
                    Assert.Contains("Model:          " + pn, ui.Status);
                    Assert.Contains(line, ui.Status);
                    Assert.Contains(reading, ui.Status);
                    // The button keeps the name button_Conncet; its text turning to Disconnect
                    // shows the form entered the connected state.
                    Assert.Equal("Disconnect", ui.Find<System.Windows.Forms.Button>("button_Conncet").Text);
                }
            });
        }

        /// <summary>
        /// A short status reply is refused and the poll goes on; whole replies fill the panel again.
        /// </summary>
        [Theory]
        [InlineData("SP", "EDFA-SP", 8, 0x88, 90, "Opt.Out            30 dBm")]
        [InlineData("H", "EDFA-H", 6, 0x00, 20, "BIAS-2               400 mA")]
        public void A_short_status_reply_is_refused_and_the_status_panel_goes_on(string family, string model, int index, byte request, int length, string reading)
        {
            Session.Run(() =>
            {
                // For SP, byte 8 holds the request in FamilySP frames and 0x88 selects its 96-byte
                // state block. Cut to 90 bytes, it loses the mode byte 90 and the pump-in-use byte
                // 93.
                var device = new ShortReply(family, index, request, 0);
                using (var ui = new Session(family, model, null, device))
                {
                    ui.ConnectAndWait();
                    Assert.Contains(reading, ui.Status);
                    // From here each status reply is cut, so the next poll fails and the reading
                    // must leave the panel rather than stay stale.
                    device.Length = length;
                    ui.NextTicks();
                    Assert.DoesNotContain(reading, ui.Status);
                    device.Length = 0;
                    ui.WaitFor(() => ui.Status.Contains(reading), reading);
                }
            });
        }

        /// <summary>
        /// While connected to the EYDFA-33dBm unit, the current label reads as a power entry in mW;
        /// Disconnect restores the default label, the Connect text and the model combo.
        /// </summary>
        [Theory]
        [InlineData("L", "EDFA-L", "Set Current(mA)")]
        [InlineData("C33", "EDFA-C", "Set Power(mW)")]
        public void Disconnect_closes_the_port_and_a_second_Connect_works(string family, string model, string currentLabel)
        {
            Session.Run(() =>
            {
                using (var ui = new Session(family, model))
                {
                    ui.ConnectAndWait();
                    Assert.Equal(currentLabel, ui.Find<Label>("label6").Text);
                    ui.Click("button_Conncet");
                    Assert.Contains("Port disconnected", ui.Log);
                    Assert.Equal("Connect", ui.Find<Button>("button_Conncet").Text);
                    Assert.True(ui.Find<ComboBox>("comboBox_Model").Enabled);
                    Assert.Equal("Set Current(mA)", ui.Find<Label>("label6").Text);

                    // Clearing textBox_Status leaves the log alone, so it holds the success line
                    // of both connects.
                    ui.Find<TextBox>("textBox_Status").Clear();
                    ui.ConnectAndWait();
                    Assert.Equal(2, ui.Log.Split('\n').Count(line => line == "Get Sn/Model Success"));
                    if (family == "L")
                    {
                        // The mode read again is the one already shown; the user's next change
                        // still reaches the device.
                        ui.Mode("Current control");
                        Assert.Equal("ACC", ui.Device<Amplifier>().Mode);
                    }
                }
            });
        }

        [Fact]
        public void Connect_without_model_or_port_or_with_a_port_that_cannot_open_says_so()
        {
            Session.Run(() =>
            {
                // With neither family nor model, the checks come in order: the model is asked for
                // before the port, and Check Settings without a connection says so.
                using (var ui = new Session(null, null))
                {
                    ui.Click("button_Conncet");
                    Assert.Contains("Please select type of Amplifier", ui.Log);

                    ui.Find<ComboBox>("comboBox_Model").SelectedItem = "EDFA-H";
                    ui.Click("button_Conncet");
                    Assert.Contains("Port not selected", ui.Log);
                    ui.Click("button_GetSettings");
                    Assert.Contains("Port not connected", ui.Log);

                    // Refresh lists a port that appeared after the window opened.
                    Assert.DoesNotContain(Session.Port, ui.Find<ComboBox>("comboBox2").Items.Cast<string>());
                    // The link exists only inside this block. Refresh runs while it exists, then
                    // Dispose unlinks the path, so the later connect finds nothing to open and
                    // logs Port open failure.
                    using (new PtyLink(Session.Port, Amplifier.Create("H")))
                    {
                        ui.Click("button_Refresh");
                        ui.Find<ComboBox>("comboBox2").SelectedItem = Session.Port;
                    }
                    ui.Click("button_Conncet");
                    Assert.Contains("Port open failure", ui.Log);
                    Assert.Equal("Connect", ui.Find<Button>("button_Conncet").Text);
                }
            });
            // A driver whose port was never opened answers a command with false.
            Assert.False(BaseAmplifier.CreateAmplifier("EDFA-L").GetSerialNumber());
        }

        /// <summary>
        /// A reply too short for the bytes the driver reads fails that step instead of throwing.
        /// </summary>
        [Theory]
        [InlineData("SP", "EDFA-SP", 8, 0x9E, 11, "Get Sn/Model Failure, please reconnect")]
        [InlineData("C", "EDFA-C", 2, 0xD1, 20, "Get Sn/Model Failure, please reconnect")]
        [InlineData("H", "EDFA-H", 6, 0x01, 20, "Get Sn/Model Failure, please reconnect")]
        [InlineData("SP", "EDFA-SP", 8, 0x88, 90, "Check Settings: Failure")]
        public void Connect_fails_the_step_whose_reply_is_short(string family, string model, int index, byte request, int length, string logged)
        {
            Session.Run(() =>
            {
                // Connect, not ConnectAndWait, since the connection stops at the failed step.
                // FamilySP's serial reply is 14 bytes, and cutting it to 11 loses part of the
                // set-point written from byte 10.
                using (var ui = new Session(family, model, null, new ShortReply(family, index, request, length)))
                {
                    ui.Connect();
                    Assert.Contains(logged, ui.Log);
                }
            });
        }
    }
}
