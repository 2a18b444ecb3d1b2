/*
 * Named display gamma exponents from 1.8 to 2.6 in steps of 0.2, as double constants.
 */
namespace GaltaRia
{
    public class Alririo_Gamma_Ratio
    {
        public const double Gamma_18 = 1.8;
        public const double Gamma_20 = 2.0;
        public const double Gamma_22 = 2.2;
        public const double Gamma_24 = 2.4;
        public const double Gamma_26 = 2.6;

    }
}
