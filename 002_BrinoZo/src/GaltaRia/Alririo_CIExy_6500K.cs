/*
 * Fixed CIE xy white-point coordinates for named white points, held as double constants.
 */
namespace GaltaRia
{
    public class Alririo_CIExy_6500K
    {
        public Alririo_CIExy_6500K()
        { 
        
        }

        /// <summary>
        /// The f suffix makes these float literals widened to double, so each holds the nearest
        /// float value.
        /// </summary>
        public const double x = 0.3127f;
        public const double y = 0.329f;
    }

    public class Alririo_CIExy_5500K
    {
        public const double x = 0.332f;
        public const double y = 0.341f;
    }

    public class Alririo_CIExy_7500K
    {
        public const double x = 0.300f;
        public const double y = 0.310f;
    }

    public class Alririo_CIExy_DCI_P3_Theater
    {
        public const double x = 0.314f;
        public const double y = 0.351f;
    }
}
