using System;
using System.Runtime.InteropServices;
namespace Dalvavia.Framework.Shell
{
	/// <summary>
	/// The Windows shell's interface, called on the object registered in the running object table
	/// before AutoPlay runs for inserted media.
	/// </summary>
	[ComImport]
	[Guid( "DDEFE873-6997-4E68-BE26-39B633ADBE12" )]
	[InterfaceType( ComInterfaceType.InterfaceIsIUnknown )]
	public interface IQueryCancelAutoPlay
	{
		[PreserveSig]
		Int32 AllowAutoPlay(
			[MarshalAs( UnmanagedType.LPWStr )] String path,
			AutorunContent contentType,
			[MarshalAs( UnmanagedType.LPWStr )] String label,
			Int32 serialNumber );
	}
}
