// Stand-in for SimpleZip (Assets.SimpleZip.Zip): GZip compression of text, and its base64 string form.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Assets.SimpleZip
{
    public static class Zip
    {
        /// <summary>The text's UTF-8 bytes, GZip-compressed.</summary>
        public static byte[] Compress(string text)
        {
            byte[] raw = Encoding.UTF8.GetBytes(text);
            using (MemoryStream output = new MemoryStream())
            {
                using (GZipStream gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(raw, 0, raw.Length);
                }
                return output.ToArray();
            }
        }

        /// <summary>The compressed text as base64, to keep in a string.</summary>
        public static string CompressToString(string text)
        {
            return Convert.ToBase64String(Compress(text));
        }

        /// <summary>Reads back what CompressToString wrote.</summary>
        public static string Decompress(string value)
        {
            using (MemoryStream input = new MemoryStream(Convert.FromBase64String(value)))
            using (GZipStream gzip = new GZipStream(input, CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
