/*
 * A CIE xy chromaticity pair, plus a class holding the xy of red, green and blue primaries; the
 * gamut code treats the value (-1, -1) as no point.
 */
namespace GaltaRia
{
        public struct CIE_xy
        {
            public double x;
            public double y;
            public CIE_xy(double x, double y)
            {
                this.x = x;
                this.y = y;
            }
        }
        public class ColorGamut_CIExy
        {
            public CIE_xy Rxy;
            public CIE_xy Gxy;
            public CIE_xy Bxy;
            /// <summary>
            /// Leaves all six coordinates at zero.
            /// </summary>
            public ColorGamut_CIExy()
            {
                Rxy = new CIE_xy();
                Gxy = new CIE_xy();
                Bxy = new CIE_xy();
            }
            /// <summary>
            /// CIE_xy is a struct, so the fields receive copies of the arguments.
            /// </summary>
            public ColorGamut_CIExy(CIE_xy R, CIE_xy G, CIE_xy B)
            {
                Rxy = R;
                Gxy = G;
                Bxy = B;
            }
        }
}
