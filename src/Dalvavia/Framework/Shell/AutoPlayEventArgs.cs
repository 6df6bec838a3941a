using System;
using System.ComponentModel;
namespace Dalvavia.Framework.Shell
{
	/// <summary>
	/// What AutoPlay reports of inserted media; setting Cancel stops AutoPlay for it.
	/// </summary>
	public class AutoPlayEventArgs : CancelEventArgs
	{
		public AutoPlayEventArgs( String path, AutorunContent contentType, String label, Int32 serialNumber )
		{
			Path = path;
			ContentType = contentType;
			Label = label;
			SerialNumber = serialNumber;
		}
		/// <summary>
		/// Path of the drive sending the notification.
		/// </summary>
		public String Path { get; private set; }
		/// <summary>
		/// The type of content on the inserted media.
		/// </summary>
		public AutorunContent ContentType { get; private set; }
		/// <summary>
		/// The drive's volume label.
		/// </summary>
		public String Label { get; private set; }
		/// <summary>
		/// The drive's serial number.
		/// </summary>
		public Int32 SerialNumber { get; private set; }
	}
}
