/*
 * A tristimulus XYZ value, plus a class holding the XYZ of red, green and blue primaries; the
 * parameterless constructor leaves all nine components zero.
 */
namespace GaltaRia
{
    public struct CIE_XYZ
    {
        public double X;
        public double Y;
        public double Z;
        public CIE_XYZ(double X, double Y, double Z)
        {
            this.X = X;
            this.Y = Y;
            this.Z = Z;
        }

    }
    public class ColorGamut_CIEXYZ
    {
        /// <summary>
        /// CIE_XYZ is a struct, so these fields hold copies of the values assigned.
        /// </summary>
        public CIE_XYZ RXYZ;
        public CIE_XYZ GXYZ;
        public CIE_XYZ BXYZ;
        public ColorGamut_CIEXYZ()
        {
            RXYZ = new CIE_XYZ();
            GXYZ = new CIE_XYZ();
            BXYZ = new CIE_XYZ();
        }
        public ColorGamut_CIEXYZ(CIE_XYZ R, CIE_XYZ G, CIE_XYZ B)
        {
            RXYZ = R;
            GXYZ = G;
            BXYZ = B;
        }
    }


}
