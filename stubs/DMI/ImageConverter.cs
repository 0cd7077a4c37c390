// Replacement for the DMI utility library (not part of the sources): photo conversions.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace DMI
{
    public static class ImageConverter
    {
        public static Image bytesToImage(byte[] bytes)
        {
            return Image.FromStream(new MemoryStream(bytes));
        }

        /// <summary>The image resized and encoded as a JPEG of that quality.</summary>
        public static Bitmap reduceToJpeg(Image image, Size size, int quality)
        {
            EncoderParameters parameters = new EncoderParameters(1);
            parameters.Param[0] = new EncoderParameter(Encoder.Quality, (long)quality);
            MemoryStream jpeg = new MemoryStream();
            using (Bitmap resized = new Bitmap(image, size))
                resized.Save(jpeg, JpegCodec(), parameters);
            return new Bitmap(jpeg);
        }

        /// <summary>The image's bytes in its own format (JPEG for a reduced photo).</summary>
        public static byte[] imageToBytes(Image image)
        {
            MemoryStream stream = new MemoryStream();
            image.Save(stream, image.RawFormat.Guid == ImageFormat.MemoryBmp.Guid ? ImageFormat.Png : image.RawFormat);
            return stream.ToArray();
        }

        static ImageCodecInfo JpegCodec()
        {
            foreach (ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
                if (codec.FormatID == ImageFormat.Jpeg.Guid)
                    return codec;
            return null;
        }
    }
}
