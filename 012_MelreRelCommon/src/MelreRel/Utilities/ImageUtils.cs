using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MelreRel.Utilities
{
    /// <summary>
    /// Helpers for button, list and window images.
    /// </summary>
    public static class ImageUtils
    {
        [DllImport("user32.dll")]
        private static extern bool DestroyIcon(IntPtr handle);

        /// <summary>
        /// Replaces <paramref name="image"/> with a copy that carries <paramref name="updateMark"/>
        /// in its bottom-right quarter.
        /// </summary>
        public static void AddUpdateImage(ref Image image, Bitmap updateMark)
        {
            var marked = new Bitmap(image.Width, image.Height);
            using (var graphics = Graphics.FromImage(marked))
            {
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, 0, 0, image.Width, image.Height);
                graphics.DrawImage(updateMark, image.Width / 2, image.Height / 2,
                    image.Width - image.Width / 2, image.Height - image.Height / 2);
            }

            image = marked;
        }

        /// <summary>
        /// A <paramref name="width"/> x <paramref name="height"/> bitmap filled with
        /// <paramref name="background"/>, with <paramref name="image"/> scaled to fit, aspect ratio
        /// kept, and centred; only the background when <paramref name="image"/> is null.
        /// </summary>
        public static Bitmap ScaleAndCenterImageToFit(Image image, int width, int height, System.Drawing.Color background)
        {
            var result = new Bitmap(width, height);
            using (var graphics = Graphics.FromImage(result))
            {
                graphics.Clear(background);
                if (image == null)
                    return result;

                double scale = System.Math.Min((double)width / image.Width, (double)height / image.Height);
                int scaledWidth = (int)System.Math.Round(image.Width * scale);
                int scaledHeight = (int)System.Math.Round(image.Height * scale);

                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.DrawImage(image, (width - scaledWidth) / 2, (height - scaledHeight) / 2, scaledWidth, scaledHeight);
            }

            return result;
        }

        /// <summary>
        /// <paramref name="image"/> scaled to 16 x 16 as a System.Drawing icon.
        /// </summary>
        public static Icon ToIcon16(BitmapSource image)
        {
            var scaled = new TransformedBitmap(image, new ScaleTransform(16.0 / image.PixelWidth, 16.0 / image.PixelHeight));
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(scaled));

            using (var stream = new MemoryStream())
            {
                encoder.Save(stream);
                stream.Position = 0;
                using (var bitmap = new Bitmap(stream))
                {
                    IntPtr handle = bitmap.GetHicon();
                    try
                    {
                        // FromHandle does not own the handle; the clone is an icon of its own.
                        using (var icon = Icon.FromHandle(handle))
                            return (Icon)icon.Clone();
                    }
                    finally
                    {
                        DestroyIcon(handle);
                    }
                }
            }
        }
    }
}
