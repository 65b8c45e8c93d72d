using Xunit;

namespace EDFA_GUI.Tests
{
    public class ConnectTests
    {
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
                    Assert.Equal("Disconnect", ui.Find<System.Windows.Forms.Button>("button_Conncet").Text);
                }
            });
        }
    }
}
