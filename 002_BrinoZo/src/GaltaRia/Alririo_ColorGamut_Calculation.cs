/*
 * Measures colour gamuts as triangles in the CIE xy plane. ColorGamutSize_Calculation gives a
 * triangle's area, found by Heron's formula, as a percentage of the NTSC triangle from
 * Alririo_Color_Spec. Calculate_Gamut_Coverage builds the overlap of a target and a measured
 * triangle. It collects the points where their edges cross and the vertices of each triangle that
 * lie inside the other, orders them by angle, and takes their area with the shoelace formula. The
 * helpers return (-1, -1) when there is no point, and callers test for that value.
 */
using System;
using System.Collections.Generic;
using GaltaRia;

namespace GaltaRia
{
    class Alririo_ColorGamut_Calculation
    {
        /// <summary>
        /// Heron's formula: with side lengths a1, b1, c1 and half perimeter s, area =
        /// √(s(s−a1)(s−b1)(s−c1)).
        /// </summary>
        static double ColorGamutSize_Calculation_NTSC()
        {
            double a1, b1, c1, half_abc;
            a1 = Math.Sqrt(Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Rxy.x - Alririo_Color_Spec.ColorGamut_NTSC.Gxy.x, 2) + (Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Rxy.y - Alririo_Color_Spec.ColorGamut_NTSC.Gxy.y, 2)));
            b1 = Math.Sqrt(Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Gxy.x - Alririo_Color_Spec.ColorGamut_NTSC.Bxy.x, 2) + (Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Gxy.y - Alririo_Color_Spec.ColorGamut_NTSC.Bxy.y, 2)));
            c1 = Math.Sqrt(Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Bxy.x - Alririo_Color_Spec.ColorGamut_NTSC.Rxy.x, 2) + (Math.Pow(Alririo_Color_Spec.ColorGamut_NTSC.Bxy.y - Alririo_Color_Spec.ColorGamut_NTSC.Rxy.y, 2)));
            half_abc = (a1 + b1 + c1) / 2;
            return Math.Sqrt(half_abc * (half_abc - a1) * (half_abc - b1) * (half_abc - c1));
        }
        /// <summary>
        /// Needs at least three points, read as red, green and blue from indexes 0 to 2. A triangle
        /// with the same area as NTSC returns 100, and larger ones exceed 100.
        /// </summary>
        public static double ColorGamutSize_Calculation(CIE_xy[] Measurement_XYZ_RGBPoint)
        {
            double a1, b1, c1, half_abc;
            a1 = Math.Sqrt(Math.Pow(Measurement_XYZ_RGBPoint[0].x - Measurement_XYZ_RGBPoint[1].x, 2) + (Math.Pow(Measurement_XYZ_RGBPoint[0].y - Measurement_XYZ_RGBPoint[1].y, 2)));
            b1 = Math.Sqrt(Math.Pow(Measurement_XYZ_RGBPoint[1].x - Measurement_XYZ_RGBPoint[2].x, 2) + (Math.Pow(Measurement_XYZ_RGBPoint[1].y - Measurement_XYZ_RGBPoint[2].y, 2)));
            c1 = Math.Sqrt(Math.Pow(Measurement_XYZ_RGBPoint[2].x - Measurement_XYZ_RGBPoint[0].x, 2) + (Math.Pow(Measurement_XYZ_RGBPoint[2].y - Measurement_XYZ_RGBPoint[0].y, 2)));
            half_abc = (a1 + b1 + c1) / 2;

            return (Math.Sqrt(half_abc * (half_abc - a1) * (half_abc - b1) * (half_abc - c1)) / ColorGamutSize_Calculation_NTSC() ) * 100;
        }

        /// <summary>
        /// Finds where segment Target_A–Target_B meets segment Measurement_A–Measurement_B. n is
        /// the 2D cross product of the two directions; zero means parallel or collinear and gives
        /// (-1, -1). factor1 and factor2 are the positions along each segment, and a point is
        /// returned only if both lie in 0 to 1, ends included. Example: (0,0)–(1,0) against
        /// (0.5,−1)–(0.5,1) gives n = 2, both factors 0.5, and the point (0.5, 0).
        /// </summary>
        public static CIE_xy GetPointIntersected(CIE_xy Target_A, CIE_xy Target_B, CIE_xy Measurement_A, CIE_xy Measurement_B)
        {
            CIE_xy Result = new CIE_xy(-1, -1);
            double n = (Target_B.x - Target_A.x) * (Measurement_B.y - Measurement_A.y) -
                       (Target_B.y - Target_A.y) * (Measurement_B.x - Measurement_A.x);
            if (n != 0)
            {
                double factor1 = ((Measurement_B.y - Measurement_A.y) * (Measurement_A.x - Target_A.x) -
                                (Measurement_B.x - Measurement_A.x) * (Measurement_A.y - Target_A.y)) / n;
                double factor2 = ((Target_B.y - Target_A.y)* (Measurement_A.x - Target_A.x) -
                                (Target_B.x - Target_A.x) * (Measurement_A.y - Target_A.y)) / n;

                if (factor1 >= 0 && factor1 <= 1 && factor2 >= 0 && factor2 <= 1)
                {
                    Result = new CIE_xy(factor1 * Target_B.x + (1 - factor1) * Target_A.x, factor1 * Target_B.y + (1 - factor1) * Target_A.y);
                    return Result;
                }
            }
            return Result;
        }
        /// <summary>
        /// Returns Measurement_A when all three cross products of the vectors to the vertices are
        /// positive, which holds for a point strictly inside a counter-clockwise triangle. A point
        /// on an edge, or a triangle listed clockwise, gives (-1, -1).
        /// </summary>
        public static CIE_xy GetPointInsideTriangle(CIE_xy Measurement_A, CIE_xy Target_A, CIE_xy Target_B, CIE_xy Target_C)
        {
            CIE_xy MA, MB, MC;
            CIE_xy Result = new CIE_xy(-1, -1);
            MA = new CIE_xy(Target_A.x - Measurement_A.x, Target_A.y - Measurement_A.y);
            MB = new CIE_xy(Target_B.x - Measurement_A.x, Target_B.y - Measurement_A.y);
            MC = new CIE_xy(Target_C.x - Measurement_A.x, Target_C.y - Measurement_A.y);

            if ((((MA.x * MB.y) - (MA.y * MB.x)) > 0) &&
                (((MB.x * MC.y) - (MB.y * MC.x)) > 0) &&
                (((MC.x * MA.y) - (MC.y * MA.x)) > 0))
            {
                return Measurement_A;
            }
            return Result;
        }

        /// <summary>
        /// Both triangles must list their vertices in the same winding, and Target_CT should lie
        /// inside the overlap so that sorting by angle around it walks the overlap's boundary in
        /// order. The result is overlap area over target area, times 100.
        /// </summary>
        public static double Calculate_Gamut_Coverage(CIE_xy[] Targte_ColorGamut, CIE_xy[] Measurement_ColorGamut, CIE_xy Target_CT)
        {
            int i = 0;
            int j = 0;
            CIE_xy IntersetedPoint;
            double TriangleArea_Target, TriangleArea_Measurement, dGamutCoverage;
            List<CIE_xy> List_TriangleAreaPoit = new List<CIE_xy> { new CIE_xy(0, 0), new CIE_xy(0, 0), new CIE_xy(0, 0), new CIE_xy(0, 0) };

            List_TriangleAreaPoit.Clear();
            //Caculate Intersected Point
            for (i = 0; i < 3; i++)
            {
                for (j = 0; j < 3; j++)
                {
                    IntersetedPoint = GetPointIntersected(Targte_ColorGamut[i], Targte_ColorGamut[(i + 1) % 3], Measurement_ColorGamut[j], Measurement_ColorGamut[(j + 1) % 3]);
                    if (IntersetedPoint.x != -1 && IntersetedPoint.y != -1)
                    {
                        List_TriangleAreaPoit.Add(IntersetedPoint);
                    }

                }

            }
            //Caculate Target points inside Measurement Triangle
            for (i = 0; i < 3; i++)
            {
                IntersetedPoint = GetPointInsideTriangle(Targte_ColorGamut[i], Measurement_ColorGamut[0], Measurement_ColorGamut[1], Measurement_ColorGamut[2]);
                if (IntersetedPoint.x != -1 && IntersetedPoint.y != -1)
                {
                    List_TriangleAreaPoit.Add(IntersetedPoint);
                }
            }
            for (i = 0; i < 3; i++)
            {
                IntersetedPoint = GetPointInsideTriangle(Measurement_ColorGamut[i], Targte_ColorGamut[0], Targte_ColorGamut[1], Targte_ColorGamut[2]);
                if (IntersetedPoint.x != -1 && IntersetedPoint.y != -1)
                {
                    List_TriangleAreaPoit.Add(IntersetedPoint);
                }
            }

            // Orders the collected points by their angle around Target_CT.
            List_TriangleAreaPoit.Sort((x, y) => { return Math.Atan2(x.y - Target_CT.y, x.x - Target_CT.x) >= Math.Atan2(y.y - Target_CT.y, y.x - Target_CT.x) ? 1 : (-1); });

            // Shoelace sums without the halving; the factor of two cancels in the division below.
            TriangleArea_Target = 0;
            for (i = 0; i < 3; i++)
            {
                TriangleArea_Target += Targte_ColorGamut[i].x * Targte_ColorGamut[(i + 1) % 3].y - Targte_ColorGamut[i].y * Targte_ColorGamut[(i + 1) % 3].x;
            }

            TriangleArea_Measurement = 0;
            for (i = 0; i < 3; i++)
            {
                TriangleArea_Measurement += Measurement_ColorGamut[i].x * Measurement_ColorGamut[(i + 1) % 3].y - Measurement_ColorGamut[i].y * Measurement_ColorGamut[(i + 1) % 3].x;
            }
            TriangleArea_Measurement /= TriangleArea_Target;

            dGamutCoverage = 0;
            for (i = 0; i < List_TriangleAreaPoit.Count; i++)
            {
                dGamutCoverage += List_TriangleAreaPoit[i].x * List_TriangleAreaPoit[(i + 1) % List_TriangleAreaPoit.Count].y - List_TriangleAreaPoit[i].y * List_TriangleAreaPoit[(i + 1) % List_TriangleAreaPoit.Count].x;
            }
            // Example: a measured triangle that strictly contains the target contributes only the
            // three target vertices, so the overlap equals the target and the result is 100.
            dGamutCoverage = dGamutCoverage / TriangleArea_Target * 100;
            return dGamutCoverage;
        }
    }
}
