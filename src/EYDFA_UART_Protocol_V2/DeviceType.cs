/*
 * Lists amplifier models matching CreateAmplifier's model strings, plus None and two error values.
 */
using EDFA_LP;
using EDFA_NET6;
using System.IO.Ports;
using System.Windows.Forms;

namespace EYDFA_UART_Protocol_V2
{
    public enum DeviceType
    {
        None,
        EDFA_L,
        EDFA_N,
        EDFA_H,
        EDFA_C,
        EDFA_M,
        EDFA_PM,
        EDFA_SP,
        ErrorDevicePn,
        ErrorDeviceType
    }
}
