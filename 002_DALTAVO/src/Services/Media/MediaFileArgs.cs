/*
 * Event arguments that carry one captured media file to handlers.
 */
using Plugin.Media.Abstractions;
using System;

namespace DALTAVO.Services.Media
{
	public class MediaFileArgs : EventArgs
	{
		public MediaFile Media { get; set; }

		public MediaFileArgs() { }

		public MediaFileArgs(MediaFile media)
		{
			Media = media;
		}
	}
}
