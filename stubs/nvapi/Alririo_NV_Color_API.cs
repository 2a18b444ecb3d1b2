// Stand-in for the display driver's colour-matrix call: that driver API can't be had here, so
// no matrix is applied and every call answers false.
namespace GaltaRia
{
    class Alririo_NV_Color_API
    {
        /// <summary>
        /// Would apply a 3x3 colour matrix (row-major) to the display whose monitor has these
        /// EDID product bytes; the stand-in applies nothing.
        /// </summary>
        public static bool Apply_NV_ColorMatrix(float[] Color_Matrix, byte ProductID_0x0A, byte ProductID_0x0B)
        {
            return false;
        }
    }
}
