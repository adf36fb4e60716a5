/*
 * Turns text into gzipped UTF-8 encoded as base64, and back; UnzipStr(ZipStr(s)) returns s, which
 * is how a cell's constructor travels as a string.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace Sovereign
{
    public static class GizmoTools
    {
        //gzips the text and encodes it in base64
        public static string ZipStr(string text)
        {
            var output = new MemoryStream();
            using (var gzip = new GZipStream(output, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                gzip.Write(bytes, 0, bytes.Length);
            }
            // The stream is read only after the gzip stream is disposed, which writes its last
            // block and footer; ToArray still works on the closed MemoryStream.
            return Convert.ToBase64String(output.ToArray());
        }

        public static string UnzipStr(string zipped)
        {
            using (var gzip = new GZipStream(new MemoryStream(Convert.FromBase64String(zipped)), CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
                return reader.ReadToEnd();
        }
    }
}
