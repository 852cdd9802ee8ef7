/*
 * Reads a stream to its end in 16 KB chunks and returns the bytes or their Base64 text. A null
 * stream gives an empty array.
 */
using System.IO;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Plugin.Share;
using Plugin.Share.Abstractions;
using Xamarin.Forms;

namespace DALTAVO.Extensions
{
public static class StreamExtension
{
	public static string ToBase64String(this Stream stream)
	{
		return System.Convert.ToBase64String(stream.ReadAllByte());
	}

	public static byte[] ReadAllByte(this Stream stream)
	{
		if (stream != null)
		{
			int bytesRead;
			var buffer = new byte[16 * 1024];
			using (var ms = new MemoryStream())
			{
				// Read returns 0 only at the end of the stream, so the loop copies everything from
				// the current position until the stream is drained.
				while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
					ms.Write(buffer, 0, bytesRead);

				return ms.ToArray();
			}
		}
		else
			return new byte[0];
	}
}
}
