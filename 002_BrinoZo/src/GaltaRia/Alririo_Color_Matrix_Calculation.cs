/*
 * Builds a 3×3 colour correction matrix from the measured XYZ of a display's primaries and a
 * chosen target colour space, using matrix helpers on jagged arrays. Color_Matrix_Convert inverts
 * the measured matrix and multiplies the target primaries matrix by that inverse. It then wraps
 * the product between the target space's XYZ-to-RGB and RGB-to-XYZ matrices. Inversion divides the
 * adjugate by the determinant, both found by recursive cofactor expansion, which suits small
 * matrices such as 3×3.
 */
using System;

namespace GaltaRia
{
    class Alririo_Color_Matrix_Calculation
    {
        /// <summary>
        /// Compared against the int passed to Color_Matrix_Convert; any other value selects sRGB.
        /// </summary>
        enum Color_Space_Definition
        {
            sRGB = 0,
            AdobeRGB = 1,
            DCI_P3 = 2
        };

        /// <summary>
        /// Rows are X, Y, Z and columns are the red, green and blue primaries, so the measured
        /// matrix must use the same layout.
        /// </summary>
        static double[][] AdobeRGB_D65_TARGET_CIEXYZ = new double[][] {
            new double[] { 0.57667, 0.18556, 0.18823},
            new double[] { 0.29734, 0.62736, 0.07529},
            new double[] { 0.02703, 0.07069, 0.99134} };
        static double[][] sRGB_D65_TARGET_CIEXYZ = new double[][] {
            new double[] { 0.4124, 0.3576, 0.1805},
            new double[] { 0.2126, 0.7152, 0.0722},
            new double[] { 0.0193, 0.1192, 0.9505}};

        static double[][] DCI_P3_D65_TARGET_CIEXYZ = new double[][] {
            new double[] { 0.48657, 0.265668, 0.198217},
            new double[] { 0.228975, 0.691739, 0.079287},
            new double[] { 0, 0.045113, 1.043944 } };

        /// <summary>
        /// Each XYZtoRGB table is close to the inverse of the matching RGBtoXYZ table.
        /// </summary>
        static double[][] XYZtoRGB_AdobeRGB = new double[][] {
            new double[] {2.041369, -0.5649464, -0.3446944 },
            new double[] {-0.9692660,  1.8760108,  0.0415560 },
            new double[] {0.0134474, -0.1183897,  1.0154096 }};
        internal static double[][] RGBtoXYZ_AdobeRGB = new double[][] {
            new double[] {0.5767309,  0.1855540,  0.1881852},
            new double[] {0.2973769,  0.6273491,  0.0752741},
            new double[] {0.0270343,  0.0706872,  0.9911085} };
        static double[][] XYZtoRGB_P3D65 = new double[][] {
            new double[] {2.493496912, -0.931383618, -0.402710784},
            new double[] {-0.829488970, 1.762664060, 0.023624686},
            new double[] {0.035845830, -0.076172389, 0.956884524} };

        internal static double[][] RGBtoXYZ_P3D65 = new double[][] {
            new double[] { 0.486570949, 0.265667693, 0.198217285},
            new double[] { 0.228974564, 0.691738522, 0.079286914},
            new double[] { 0.000000000, 0.045113382, 1.043944369} };
        static double[][] XYZtoRGB_sRGB = new double[][] {
            new double[] {3.2404542 ,-1.5371385 ,-0.4985314 },
            new double[] {-0.969266 , 1.8760108 , 0.0415560 },
            new double[] {0.0556434 ,-0.2040259 , 1.0572252 } };

        internal static double[][] RGBtoXYZ_sRGB = new double[][] {
            new double[] {0.4124564 , 0.3575761 , 0.1804375 },
            new double[] {0.2126729 , 0.7151522 , 0.0721750 },
            new double[] {0.0193339 , 0.1191920 , 0.9503041 } };

        /// <summary>
        /// Throws from InverseMatrix when the measured matrix is not square or its determinant is
        /// within 1e-6 of zero. Example: if the measured matrix equals the target table, B is the
        /// identity and the result is XYZtoRGB × RGBtoXYZ, close to the identity.
        /// </summary>
        public static double[][] Color_Matrix_Convert(int Target_ColorSpace, double[][] Measurement_XZY_of_RGB)
        {
            double[][] temp_TARGET_CIEXYZ;
            double[][] temp_XYZtoRGB;
            double[][] temp_RGBtoXYZ;
            if (Target_ColorSpace == (int)Color_Space_Definition.sRGB)
            {
                temp_TARGET_CIEXYZ = sRGB_D65_TARGET_CIEXYZ;
                temp_XYZtoRGB = XYZtoRGB_sRGB;
                temp_RGBtoXYZ = RGBtoXYZ_sRGB;
            }
            else if (Target_ColorSpace == (int)Color_Space_Definition.AdobeRGB)
            {
                temp_TARGET_CIEXYZ = AdobeRGB_D65_TARGET_CIEXYZ;
                temp_XYZtoRGB = XYZtoRGB_AdobeRGB;
                temp_RGBtoXYZ = RGBtoXYZ_AdobeRGB;
            }
            else if (Target_ColorSpace == (int)Color_Space_Definition.DCI_P3)
            {
                temp_TARGET_CIEXYZ = DCI_P3_D65_TARGET_CIEXYZ;
                temp_XYZtoRGB = XYZtoRGB_P3D65;
                temp_RGBtoXYZ = RGBtoXYZ_P3D65;
            }
            else
            {
                temp_TARGET_CIEXYZ = sRGB_D65_TARGET_CIEXYZ;
                temp_TARGET_CIEXYZ = sRGB_D65_TARGET_CIEXYZ;
                temp_XYZtoRGB = XYZtoRGB_sRGB;
                temp_RGBtoXYZ = RGBtoXYZ_sRGB;
            }

            double[][] tempMatrix_A = InverseMatrix(Measurement_XZY_of_RGB);
            // Maps the XYZ the display produces to the XYZ the target space gives for the same RGB
            // input.
            double[][] tempMatrix_B = MatrixMulti(temp_TARGET_CIEXYZ, tempMatrix_A);

            // Expresses that mapping in the target space's RGB: input RGB becomes XYZ, is
            // corrected, and becomes RGB again.
            double[][] tempMatrix_C = MatrixMulti(MatrixMulti(temp_XYZtoRGB, tempMatrix_B), temp_RGBtoXYZ);
            return tempMatrix_C;
        }
        /// <summary>
        /// The result has as many rows as matrix1 and as many columns as matrix2's first row. The
        /// inner sum runs over the rows of matrix2, so each row of matrix1 must be at least that
        /// long. New rows start at zero, which the += relies on. On a jagged array GetLength(0)
        /// equals Length.
        /// </summary>
        public static double[][] MatrixMulti(double[][] matrix1, double[][] matrix2)
        {
            double[][] result = new double[matrix1.GetLength(0)][];
            for (int loopx = 0; loopx < matrix1.GetLength(0); loopx++)
            {
                result[loopx] = new double[matrix2[0].GetLength(0)];
            }


            for (int x = 0; x < matrix1.GetLength(0); x++)
            {
                for (int y = 0; y < matrix2[0].GetLength(0); y++)
                {
                    for (int i = 0; i < matrix2.GetLength(0); i++)
                    {
                        result[x][y] += matrix1[x][i] * matrix2[i][y];
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Example: a 2×3 input gives a 3×2 result with result[i][j] = matrix[j][i]; a ragged input
        /// throws.
        /// </summary>
        public static double[][] MatrixTranspose(double[][] matrix)
        {
            if (!isMatrix(matrix))
            {
                throw new Exception("Input is not a matrix");
            }
            if (matrix.Length == 0)
            {
                return new double[0][]; //Zero Length Matrix or Row Vector
            }

            double[][] result = new double[matrix[0].Length][];   //define array length
            for (int i = 0; i < result.Length; i++)		  //define inner array length
            {
                result[i] = new double[matrix.Length];

            }

            for (int i = 0; i < result.Length; i++)
            {
                for (int j = 0; j < result[0].Length; j++)
                {
                    result[i][j] = matrix[j][i];
                }
            }
            return result;
        }

        /// <summary>
        /// True when every row is as long as the first; an empty array counts as a matrix, and a
        /// null one throws on Length.
        /// </summary>
        public static bool isMatrix(double[][] matrix)
        {
            if (matrix.Length < 1) return true; //row vector or zero length matrix
            int n = matrix[0].Length;

            for (int i = 1; i < matrix.Length; i++)
            {
                if (matrix[i].Length != n) return false;
            }
            return true;

        }
        /// <summary>
        /// Returns an empty matrix for null or empty input. Example: [[2,0],[0,4]] has determinant
        /// 8 and adjugate [[4,0],[0,2]], which gives [[0.5,0],[0,0.25]].
        /// </summary>
        public static double[][] InverseMatrix(double[][] matrix)
        {
            if (matrix == null || matrix.Length == 0)
            {
                return new double[0][]; //zero Length Matrix or row vector
            }
            int n = matrix.Length;
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i].Length != n)
                {
                    throw new Exception("Matrix must be square");
                }


            }

            double det = Determinant(matrix);
            // The 1e-6 cutoff is absolute, so whether a matrix passes depends on the scale of its
            // entries.
            if (Math.Abs(det) <= 0.000001)
            {
                throw new Exception("Matrix is not inverse");
            }

            double[][] inverse = AdjointMatrix(matrix);
            for (int i = 0; i < matrix.Length; i++)
            {
                for (int j = 0; j < matrix.Length; j++)
                {
                    inverse[i][j] = inverse[i][j] / det;

                }
            }
            return inverse;
        }
        /// <summary>
        /// Expands along the first row: each entry times ±1 times the determinant of its minor,
        /// with signs alternating from +.
        /// </summary>
        public static double Determinant(double[][] matrix)
        {
            if (matrix.Length == 0)
            {
                return 0; //Zero Length Matrix
            }
            if (matrix.Length == 1)
            {
                return matrix[0][0]; //Scalar, 1x1 matrix
            }
            if (matrix.Length == 2)
            {
                return matrix[0][0] * matrix[1][1] - matrix[0][1] * matrix[1][0];
            }

            //cofactor expansion
            double result = 0; //initialize determinant for summation
            double sign = 1;  //intialize sign for cofactor expansion
            for (int i = 0; i < matrix.Length; i++)
            {
                double[][] minor = new double[matrix.Length - 1][];
                for (int j = 0; j < matrix.Length - 1; j++)
                {
                    minor[j] = new double[matrix.Length - 1];
                }
                for (int j = 0; j < minor.Length; j++)
                {
                    for (int k = 0; k < minor.Length; k++)
                    {
                        // Skips row 0 and column i; columns before i keep their index, and those
                        // from i onward shift by one.
                        minor[j][k] = matrix[j + 1][k >= i ? k + 1 : k];
                    }
                }
                result += matrix[0][i] * sign * Determinant(minor);
                sign *= -1;
            }

            return result;
        }
        /// <summary>
        /// Assumes a square matrix. result[j][i] receives the cofactor of entry (i, j), so the
        /// output is the transposed cofactor matrix, which InverseMatrix then divides by the
        /// determinant.
        /// </summary>
        public static double[][] AdjointMatrix(double[][] matrix)
        {
            double[][] result = new double[matrix.Length][];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new double[matrix[i].Length];
            }
            for (int i = 0; i < result.Length; i++)
            {
                for (int j = 0; j < result.Length; j++)
                {
                    double[][] minor = new double[result.Length - 1][];
                    for (int k = 0; k < result.Length - 1; k++)
                    {
                        minor[k] = new double[result[k].Length - 1];
                    }
                    for (int k = 0; k < minor.Length; k++)
                    {
                        for (int m = 0; m < minor.Length; m++)
                        {
                            minor[k][m] = matrix[k < i ? k : k + 1][m < j ? m : m + 1];
                        }
                    }
                    result[j][i] = ((i + j) % 2 == 0 ? 1 : -1) * Determinant(minor);
                }
            }
            return result;
        }
    }
}
