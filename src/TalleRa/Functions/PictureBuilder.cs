using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace TalleRa.Functions
{
    /// <summary>
    /// This class provides a number of methods for taking images in various
    /// formats and converting them to and from byte arrays.
    /// </summary>
    public class PictureBuilder
    {
        /// <summary>
        ///This method takes a byte array that contains the raw data from an image
        ///and turns it into an image.
        /// </summary>
        /// <param name="byteArrayIn">Image raw data to be converted into an image</param>
        public Image byteArrayToImage(byte[] byteArrayIn)
        {
            // Any failure, including a null array or bytes that are not a readable image, returns
            // null instead of throwing, so callers must check for null.
            try
            {
                // The stream is left open on purpose because GDI+ needs it for the whole lifetime
                // of the returned image, and disposing it here would break later use of that
                // image.
                MemoryStream ms = new MemoryStream(byteArrayIn);
                Image returnImage = Image.FromStream(ms);
                return returnImage;
            }

            catch
            {
                return null;
            }


        }



        /// <summary>
        /// This method takes an image and converts it into raw bytes (a byte array) thus 
        /// passing the string specifying the format is how we tell the Image.Save method what
        /// type of raw data we want to output in as the Save() method can save it as a number 
        /// of different binary image formats.
        /// </summary>
        /// <param name="imageIn">Image to be converted into a byte stream</param>
        /// <param name="format">Format to output data as:  ["jpg", "jpeg", "bmp", "png", "gif", "tiff"]</param>
        public byte[] imageToByteArray(System.Drawing.Image imageIn, string format)
        {

            //Create a stream to hold our returned image, then save the passed in image
            //in the requested format.
            MemoryStream ms = new MemoryStream();
            // Lower-casing makes the match case-insensitive, so "PNG" and "png" both work, but a
            // null format throws here.
            format = format.ToLower();

            switch (format)
            {
                //Output as a jpeg.
                case "jpg":
                    imageIn.Save(ms, ImageFormat.Jpeg);
                    // ToArray returns only the bytes written, not the stream's spare capacity.
                    return ms.ToArray();

                //Output as a jpeg.
                case "jpeg":
                    imageIn.Save(ms, ImageFormat.Jpeg);
                    return ms.ToArray();


                //Output as a bitmap.
                case "bmp":
                    imageIn.Save(ms, ImageFormat.Bmp);
                    return ms.ToArray();


                //Output as a gif.
                case "gif":
                    imageIn.Save(ms, ImageFormat.Gif);
                    return ms.ToArray();


                //Output as a tiff.
                case "tiff":
                    imageIn.Save(ms, ImageFormat.Tiff);
                    return ms.ToArray();


                //Output as a tif.
                case "tif":
                    imageIn.Save(ms, ImageFormat.Tiff);
                    return ms.ToArray();


                //Output as a png.
                case "png":
                    imageIn.Save(ms, ImageFormat.Png);
                    return ms.ToArray();

                // An unlisted format writes nothing and returns null.
                default:
                    return null;

            }

        }

    }
}
