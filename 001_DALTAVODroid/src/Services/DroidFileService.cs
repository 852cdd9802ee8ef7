/*
 * Writes an image stream to a file under external storage's Pictures folder, in a subfolder named
 * by location ("temp" by default). It creates the folder if needed and replaces any existing file
 * with that name.
 */
using System;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using DALTAVO.Interface;
using DALTAVO.ViewModel;

namespace DALTAVO.Droid.Services
{
	public class DroidFileService : IFileService
	{
		public void SavePicture(string name, Stream data, string location = "temp")
		{
			var sdCardPath = Path.Combine(Android.OS.Environment.ExternalStorageDirectory.Path, "Pictures", location);
			Directory.CreateDirectory(sdCardPath);

			var filePath = Path.Combine(sdCardPath, name);


			if (File.Exists(filePath))
			{
				File.Delete(filePath);
			}

			// The buffer is sized from data.Length, so the stream must report its length, and it
			// is disposed once read.
			byte[] bArray = new byte[data.Length];

			using (FileStream fs = new FileStream(filePath, FileMode.Create))
			{
				using (data)
				{
					data.Read(bArray, 0, (int)data.Length);
					
				}
				int length = bArray.Length;
				fs.Write(bArray, 0, length);
			}
		}
	}
}
