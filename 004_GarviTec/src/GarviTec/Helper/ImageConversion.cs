/*
 * Recognises PNG and JPEG input by comparing its leading bytes with each format's signature, and
 * re-encodes any image SkiaSharp can decode as PNG. Both methods reject null or empty arrays with
 * ArgumentException before doing anything else.
 */
using SkiaSharp;
using System;
using System.IO;
using System.Linq;

namespace GarviTec.Helper
{
public static class ImageConversion
{
    private static readonly byte[] PngSignature = new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A };
    private static readonly byte[] JpgSignature = new byte[] { 0xFF, 0xD8, 0xFF };

    /// <summary>
    /// Must equal the length of PngSignature, since Take uses it to pick the bytes that are
    /// compared.
    /// </summary>
    private const Int32 PngSignatureLength = 8;

    // Length of signature in bytes
    private const Int32 JpgSignatureLength = 3;
    // Length of signature in bytes

    public static bool IsPngOrJpg(byte[] imageBytes)
    {
        if (imageBytes == null || imageBytes.Length == 0)
        {
            throw new ArgumentException("Image bytes cannot be null or empty", nameof(imageBytes));
        }

        // Check PNG signature
        if (imageBytes.Length > PngSignatureLength && imageBytes.Take(PngSignatureLength).SequenceEqual(PngSignature))
        {
            return true;
        }

        // Check JPEG signature
        if (imageBytes.Length > JpgSignatureLength && imageBytes.Take(JpgSignatureLength).SequenceEqual(JpgSignature))
        {
            return true;
        }

        // Because the length checks are strict, an array holding exactly the 8 PNG signature
        // bytes, or exactly the 3 JPEG ones, returns false.
        return false;
    }
    public static byte[] ConvertToPng(byte[] imageBytes)
    {
        if (imageBytes == null || imageBytes.Length == 0)
        {
            throw new ArgumentException("Image bytes cannot be null or empty", nameof(imageBytes));
        }

        using (var inputStream = new MemoryStream(imageBytes))
        {
            // Decode returns null for data it cannot read, and that null is turned into an
            // InvalidOperationException.
            var originalBitmap = SKBitmap.Decode(inputStream);
            if (originalBitmap == null)
            {
                throw new InvalidOperationException("Failed to decode image from the input byte array");
            }

            using (var outputStream = new MemoryStream())
            {
                // Writes the whole PNG into the memory stream, and ToArray then copies those bytes
                // into a new array.
                if (!originalBitmap.Encode(outputStream, SKEncodedImageFormat.Png, 100))
                {
                    throw new InvalidOperationException("Failed to encode the image to PNG format");
                }

                return outputStream.ToArray();
            }
        }
    }
}
}
