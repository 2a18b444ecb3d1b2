/*
 * Defines four ambient color-temperature presets as red, green and blue gain multipliers, each a
 * double constant no greater than 1.
 */
namespace GaltaRia
{
    public class AMBIENT_CT_1_RGB_GAIN
    {
        public const double Rgain = 0.968;
        public const double Ggain = 0.984;
        public const double Bgain = 1;
    }
    public class AMBIENT_CT_2_RGB_GAIN
    {
        public const double Rgain = 0.977;
        public const double Ggain = 0.992;
        public const double Bgain = 0.953;
    }
    public class AMBIENT_CT_3_RGB_GAIN
    {
        public const double Rgain = 0.976;
        public const double Ggain = 0.991;
        public const double Bgain = 0.945;
    }
    /// <summary>
    /// Preset 4 cuts blue most, to 0.742.
    /// </summary>
    public class AMBIENT_CT_4_RGB_GAIN
    {
        public const double Rgain = 0.965;
        public const double Ggain = 0.898;
        public const double Bgain = 0.742;
    }
}
