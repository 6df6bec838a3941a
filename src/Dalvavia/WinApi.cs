using System;
using System.Runtime.InteropServices;
namespace Dalvavia
{
	/// <summary>
	/// The user32.dll functions used to find, move and focus windows.
	/// </summary>
	internal static class WinApi
	{
		/// <summary>
		/// Places a window above all windows that are not topmost.
		/// </summary>
		public static readonly IntPtr HWND_TOPMOST = new IntPtr( -1 );

		[DllImport( "user32.dll", CharSet = CharSet.Unicode )]
		public static extern IntPtr FindWindow( String lpClassName, IntPtr lpWindowName );

		[DllImport( "user32.dll" )]
		public static extern IntPtr GetForegroundWindow();

		[DllImport( "user32.dll" )]
		[return: MarshalAs( UnmanagedType.Bool )]
		public static extern Boolean SetForegroundWindow( IntPtr hWnd );

		[DllImport( "user32.dll", SetLastError = true )]
		[return: MarshalAs( UnmanagedType.Bool )]
		public static extern Boolean SetWindowPos( HandleRef hWnd, IntPtr hWndInsertAfter, Int32 x, Int32 y, Int32 cx, Int32 cy, UInt32 uFlags );

		[DllImport( "user32.dll", CharSet = CharSet.Unicode )]
		public static extern IntPtr SendMessage( IntPtr hWnd, UInt32 msg, IntPtr wParam, IntPtr lParam );

		/// <summary>
		/// Reads a window value; 32-bit processes have only GetWindowLong.
		/// </summary>
		public static IntPtr GetWindowLongPtr( IntPtr hWnd, Int32 nIndex )
		{
			if ( 4 == IntPtr.Size )
				return new IntPtr( GetWindowLong32( hWnd, nIndex ) );
			return GetWindowLongPtr64( hWnd, nIndex );
		}

		/// <summary>
		/// Writes a window value; 32-bit processes have only SetWindowLong.
		/// </summary>
		public static IntPtr SetWindowLongPtr( IntPtr hWnd, Int32 nIndex, IntPtr dwNewLong )
		{
			if ( 4 == IntPtr.Size )
				return new IntPtr( SetWindowLong32( hWnd, nIndex, dwNewLong.ToInt32() ) );
			return SetWindowLongPtr64( hWnd, nIndex, dwNewLong );
		}

		[DllImport( "user32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetWindowLong" )]
		private static extern Int32 GetWindowLong32( IntPtr hWnd, Int32 nIndex );

		[DllImport( "user32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetWindowLongPtr" )]
		private static extern IntPtr GetWindowLongPtr64( IntPtr hWnd, Int32 nIndex );

		[DllImport( "user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SetWindowLong" )]
		private static extern Int32 SetWindowLong32( IntPtr hWnd, Int32 nIndex, Int32 dwNewLong );

		[DllImport( "user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SetWindowLongPtr" )]
		private static extern IntPtr SetWindowLongPtr64( IntPtr hWnd, Int32 nIndex, IntPtr dwNewLong );
	}
}
