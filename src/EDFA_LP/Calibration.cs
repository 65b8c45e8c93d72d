/*
 * Coefficients of the output calibration y = a*x^2 + b*x + c and the input offset input_c.
 */
namespace EDFA_LP
{
    public struct Calibration
    {
        public float a;
        public float b;
        public float c;
        public float input_c;
    }
}
