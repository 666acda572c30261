using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Text;
using CYVATRA.DebugConsole;
using UnityEngine;

namespace CYVATRA
{
    /// <summary>
    /// Saves what the screen shows as a PNG file under Application.persistentDataPath. Nothing is
    /// rendered here, so the image is the blank screen (black), size times the screen's size.
    /// </summary>
    public static class ScreenshotCreator
    {
        /// <summary>
        /// With hideDeveloperConsole the console is switched off for the frame of the capture, so
        /// its window is not in the picture.
        /// </summary>
        public static void PerformScreenshot(bool hideDeveloperConsole, string fileName, int size = 1)
        {
            elbeRo.General.Coroutine.Create(CaptureScreenshot(hideDeveloperConsole, fileName, Mathf.Max(1, size)));
        }

        static IEnumerator CaptureScreenshot(bool hideDeveloperConsole, string fileName, int size)
        {
            DeveloperConsole console = hideDeveloperConsole ? DeveloperConsole.Instance : null;
            if (console)
            {
                console.enabled = false;
                yield return new WaitForEndOfFrame();
            }

            string path = Path.Combine(Application.persistentDataPath, fileName + ".png");
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllBytes(path, EncodeBlankPNG(Screen.width * size, Screen.height * size));
            Debug.Log("Screenshot saved: " + path);

            if (console)
            {
                console.enabled = true;
            }
        }

        /// <summary>
        /// An 8 bit RGB PNG of the given size, every pixel black.
        /// </summary>
        static byte[] EncodeBlankPNG(int width, int height)
        {
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                // Each row is a filter byte (0: none) and three bytes per pixel.
                byte[] row = new byte[1 + width * 3];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row, 0, row.Length);
                }
            }

            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            WriteInt(header, 0, width);
            WriteInt(header, 4, height);
            header[8] = 8;
            header[9] = 2;
            WriteChunk(png, "IHDR", header);
            WriteChunk(png, "IDAT", pixels.ToArray());
            WriteChunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteChunk(MemoryStream png, string type, byte[] data)
        {
            byte[] chunk = new byte[data.Length + 12];
            WriteInt(chunk, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, chunk, 4);
            data.CopyTo(chunk, 8);

            // The CRC covers the chunk type and data.
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < chunk.Length - 4; i++)
            {
                crc ^= chunk[i];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
                }
            }
            WriteInt(chunk, chunk.Length - 4, (int)~crc);
            png.Write(chunk, 0, chunk.Length);
        }

        static void WriteInt(byte[] buffer, int offset, int value)
        {
            buffer[offset] = (byte)(value >> 24);
            buffer[offset + 1] = (byte)(value >> 16);
            buffer[offset + 2] = (byte)(value >> 8);
            buffer[offset + 3] = (byte)value;
        }
    }
}
