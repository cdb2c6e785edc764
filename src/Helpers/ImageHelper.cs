using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace EvneVan.Web.Helpers
{
    /// <summary>
    /// Resizes uploaded pictures.
    /// </summary>
    public static class ImageHelper
    {
        /// <summary>
        /// Scales the image to cover width x height, crops the middle and encodes it in the given format.
        /// </summary>
        public static byte[] ResizeCropImageRelatively(Image image, int contentLength, int width, int height, ImageFormat format)
        {
            var scale = Math.Max((double)width / image.Width, (double)height / image.Height);
            int scaledWidth = (int)Math.Ceiling(image.Width * scale), scaledHeight = (int)Math.Ceiling(image.Height * scale);
            using (var result = new Bitmap(width, height))
            using (var g = Graphics.FromImage(result))
            using (var ms = new MemoryStream())
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, (width - scaledWidth) / 2, (height - scaledHeight) / 2, scaledWidth, scaledHeight);
                result.Save(ms, format);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Scales the image to the given percent of its size, keeping its proportions.
        /// </summary>
        public static Image ResizeImageProportionally(Image image, int contentLength, int percent)
        {
            int width = Math.Max(1, image.Width * percent / 100), height = Math.Max(1, image.Height * percent / 100);
            var result = new Bitmap(width, height);
            using (var g = Graphics.FromImage(result))
            {
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.DrawImage(image, 0, 0, width, height);
            }
            return result;
        }
    }
}
