/*
 * Reads per-unit calibration from Calibration.xml beside the program. Each Device element names
 * a model type and a serial number and gives the coefficients a, b, c and input_c; it may also
 * give power and current limits and whether the unit takes power set-points in mW:
 *
 * <Calibration>
 *   <Device Type="EDFA-M" SN="X5010863" a="0" b="1" c="0" input_c="0"
 *           MinPower="0" MaxPower="24" MinCurrent="100" MaxCurrent="6000" mW="true" />
 * </Calibration>
 */
using System.Xml;
using EDFA_LP;

namespace EDFA_NET6
{
    public class XmlParser
    {
        public static readonly string FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Calibration.xml");
        private XmlDocument _document;

        /// <summary>
        /// False when the file is missing or is no readable XML.
        /// </summary>
        public bool LoadXml()
        {
            try
            {
                XmlDocument document = new XmlDocument();
                document.Load(FileName);
                _document = document;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Applies the first Device entry whose SN matches, and whose Type matches where the driver
        /// gives one (the EDFA-M driver gives none). Coefficients the entry leaves
        /// out keep their values; the limits, when given, set XmlLimitsFlag so that the driver
        /// keeps them, and the mW attribute decides UseMwPowerUnits.
        /// </summary>
        public void LoadCalibration(ref PnSn settings, ref Calibration k, string deviceType, string SN)
        {
            foreach (XmlElement device in _document.GetElementsByTagName("Device"))
            {
                if ((deviceType != null && device.GetAttribute("Type") != deviceType) || device.GetAttribute("SN").Trim() != SN)
                    continue;
                k.a = ReadValue(device, "a", k.a);
                k.b = ReadValue(device, "b", k.b);
                k.c = ReadValue(device, "c", k.c);
                k.input_c = ReadValue(device, "input_c", k.input_c);
                if (device.HasAttribute("MaxPower"))
                {
                    settings.MinPowerLimit = ReadValue(device, "MinPower", settings.MinPowerLimit);
                    settings.MaxPowerLimit = ReadValue(device, "MaxPower", settings.MaxPowerLimit);
                    settings.MinCurrentLimit = ReadValue(device, "MinCurrent", settings.MinCurrentLimit);
                    settings.MaxCurrentLimit = ReadValue(device, "MaxCurrent", settings.MaxCurrentLimit);
                    settings.XmlLimitsFlag = true;
                }
                settings.UseMwPowerUnits = device.GetAttribute("mW") == "true";
                return;
            }
        }

        private static float ReadValue(XmlElement device, string name, float fallback)
        {
            if (!device.HasAttribute(name))
                return fallback;
            return float.Parse(device.GetAttribute(name), CultureInfo.InvariantCulture);
        }
    }
}
