using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace AutoUpgradeLib
{
    /// <summary>
    /// Cuts a window shape from a bitmap: every pixel whose colour is the key colour, within the
    /// tolerance, is left out.
    /// </summary>
    internal static class BitmapToRegion
    {
        public static Region getRegionFast(Bitmap bitmap, Color transparencyKey, int tolerance)
        {
            var region = new Region();
            region.MakeEmpty();
            var bounds = new Rectangle(0, 0, bitmap.Width, bitmap.Height);
            BitmapData data = bitmap.LockBits(bounds, ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            var pixels = new int[bitmap.Width * bitmap.Height];
            for (int y = 0; y < bitmap.Height; y++)
            {
                Marshal.Copy(data.Scan0 + y * data.Stride, pixels, y * bitmap.Width, bitmap.Width);
            }
            bitmap.UnlockBits(data);

            for (int y = 0; y < bitmap.Height; y++)
            {
                int x = 0;
                while (x < bitmap.Width)
                {
                    while (x < bitmap.Width && IsKey(pixels[y * bitmap.Width + x], transparencyKey, tolerance))
                    {
                        x++;
                    }
                    int start = x;
                    while (x < bitmap.Width && !IsKey(pixels[y * bitmap.Width + x], transparencyKey, tolerance))
                    {
                        x++;
                    }
                    if (x > start)
                    {
                        region.Union(new Rectangle(start, y, x - start, 1));
                    }
                }
            }
            return region;
        }

        private static bool IsKey(int argb, Color key, int tolerance)
        {
            Color pixel = Color.FromArgb(argb);
            return Math.Abs(pixel.R - key.R) <= tolerance && Math.Abs(pixel.G - key.G) <= tolerance
                   && Math.Abs(pixel.B - key.B) <= tolerance;
        }
    }
}
