/*
 * Moves the Media Center player window to the next monitor. Launch keeps the host only while it
 * runs, so that MediaCenterEnvironment can show dialogs. It finds the window by class name, picks
 * the screen after the one holding it (wrapping to the first), and passes the move to
 * WindowHelpers.MoveWindowToMonitor. That helper restores a full-screen window, masks its style
 * bits and places it topmost at the target screen's bounds. Launch then tries to bring the window
 * to the foreground, and exceptions are shown in a timed dialog.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Dalvavia.Framework;
using System.Collections.Generic;
namespace Dalvavia.MediaCenter.Valve
{
	public class ToggleDisplayAddIn : IAddInModule, IAddInEntryPoint
	{
		#region AddInHost
		private AddInHost m_addInHost;
		public AddInHost AddInHost
		{
			get
			{
				return m_addInHost;
			}
		}
		#endregion
		#region MediaCenterEnvironment
		public MediaCenterEnvironment MediaCenterEnvironment
		{
			get
			{
				// Returns null outside Launch, because the host is stored only while a Launch call
				// runs.
				if ( null == AddInHost )
					return null;
				return this.AddInHost.MediaCenterEnvironment;
			}
		}
		#endregion
		#region Initialize
		public void Initialize(Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo)
		{
		}
		#endregion
		#region Uninitialize
		public void Uninitialize()
		{
		}
		#endregion
		#region Launch
		public void Launch(AddInHost host)
		{
			try
			{
				// Occur only if ApplicationContext is null.
				if ( null == host || null == host.ApplicationContext )
					return;
				// Stored before any dialog is shown, because MediaCenterEnvironment reads it; the
				// finally block clears it again.
				this.m_addInHost = host;
				var screens = System.Windows.Forms.Screen.AllScreens;
				var screenCount = screens.Length;
				// With a single screen, the cycle below picks that same screen again, so the user
				// must confirm first; any answer but Yes ends the launch.
				if (1 >= screenCount)
				{
					DialogResult result = this.MediaCenterEnvironment.Dialog(
						"Connect a secondary display before continuing. \n\nWARNING: IF YOU ARE NOT SURE THEN YOU SHOULD STOP NOW!",
						 null, new Object[] { DialogButtons.Yes, DialogButtons.No },
						 30, true, null );
					if ( DialogResult.Yes != result )
						return;
				}
				// Get the maximized WMP9 player.
				var window = WinApi.FindWindow("WMP9MediaCenterWindow", IntPtr.Zero);
				{
					if (IntPtr.Zero == window)
						throw new Exception("Cannot find WMP9 player!");
					var currentScreen = System.Windows.Forms.Screen.FromHandle(window);
					if (null == currentScreen)
						throw new Exception("Cannot find curret screen of wmp9 player!");
					System.Windows.Forms.Screen newScreen = null;
					// Finds the player's screen in AllScreens and takes the next one, wrapping
					// past the end: with three screens and the player on index 2, i becomes 3 and
					// wraps to 0.
					for (Byte i = 0; screenCount > i; i++)
					{
						if (currentScreen.Equals(screens[i]))
						{
							++i;
							if (screenCount <= i)
							{
								i = 0;
							}
							newScreen = screens[i];
							break;
						}
					}
					// Reached when the player's screen matches no entry, which includes the case
					// where no screens are reported.
					if (null == newScreen)
						throw new Exception("Cannot find new screen of wmp9 player!");
					WindowHelpers.MoveWindowToMonitor(window, newScreen);
				}
				// Calls SetForegroundWindow up to 100 times, 10 ms apart, so it waits about one
				// second at most, and stops once the player is in front.
				for (byte i = 0; i < 100 && window != WinApi.GetForegroundWindow(); i++)
				{
					WinApi.SetForegroundWindow(window);
					Thread.Sleep(10);
				}
			}
			catch ( Exception ex )
			{
				this.MediaCenterEnvironment.Dialog(
					String.Format(StringResources.StringLookup.GetString(4266), ex.Message),
					 null, new Object[] { DialogButtons.Ok },
					 30, true, null );
			}
			finally
			{
				this.m_addInHost = null;
			}
		}

		private System.Windows.Forms.Screen GetCurrentScreen()
		{
			IntPtr wmp9 = WinApi.FindWindow("WMP9MediaCenterWindow", IntPtr.Zero);
			if (IntPtr.Zero != wmp9)
				return System.Windows.Forms.Screen.FromHandle(wmp9);
			return null;
		}

		void MoveWindowToMonitor(IntPtr hWnd, byte monitor)
		{
			if (IntPtr.Zero == hWnd || System.Windows.Forms.Screen.AllScreens.Length <= monitor)
				return;
			WindowHelpers.MoveWindowToMonitor(hWnd, System.Windows.Forms.Screen.AllScreens[monitor]);
		}
		#endregion
	}	
}

namespace Dalvavia
{
	/// <summary>
	/// Helper functions for working with windows.
	/// </summary>
	public class WindowHelpers
	{
		private const Int32 GwlStyle = -16;
		private const UInt32 WmSysCommand = 0x0112;
		private const Int32 ScRestore = 0xF120;
		private const Int32 FullScreenStyle = 0x16000000;
		private const Int64 StyleMask = 0xFE0BFFFF;
		private const UInt32 SwpResizeFlags = 0x0064;
		private const UInt32 SwpMoveFlags = 0x0460;

		/// <summary>
		/// Moves any window to a specific monitor
		/// </summary>
		/// <param name="hWnd">The window to move</param>
		/// <param name="screen">The screen to move the window to</param>
		public static void MoveWindowToMonitor(IntPtr hWnd, System.Windows.Forms.Screen screen)
		{
			// get the screen where the window has it's most area
			System.Windows.Forms.Screen currentScreen = System.Windows.Forms.Screen.FromHandle(hWnd);

			// adjust window monitor state in accordance to the requested parameters
			int x = screen.Bounds.Location.X;
			int y = screen.Bounds.Location.Y;
			int width = screen.Bounds.Size.Width;
			int height = screen.Bounds.Size.Height;

			IntPtr windowStyle = WinApi.GetWindowLongPtr(hWnd, GwlStyle);			
			// A window whose whole style value equals FullScreenStyle gets a restore command, and
			// its style is then polled every 10 ms, up to 100 times, until it changes.
			if (FullScreenStyle == windowStyle.ToInt32())
			{
				WinApi.SendMessage(hWnd, WmSysCommand, new IntPtr(ScRestore), IntPtr.Zero);
				for (byte i = 0; i < 100 && FullScreenStyle == windowStyle.ToInt32(); ++i)
				{
					Thread.Sleep(10);
					windowStyle = WinApi.GetWindowLongPtr(hWnd, GwlStyle);
				}
			}
			// Aspect ratios are compared with integer division, so 1920x1080 and 1280x1024 both
			// give 1 and skip this resize step.
			if (currentScreen.Bounds.Width / currentScreen.Bounds.Height != screen.Bounds.Width / screen.Bounds.Height)
			{
				WinApi.SetWindowLongPtr(hWnd, GwlStyle, new IntPtr((IntPtr.Size == 8 ? windowStyle.ToInt64() : windowStyle.ToInt32()) & StyleMask));
				WinApi.SetWindowPos(new HandleRef(null, hWnd), WinApi.HWND_TOPMOST, x, y, width, height, SwpResizeFlags);
			}
			WinApi.SetWindowLongPtr(hWnd, GwlStyle, new IntPtr((IntPtr.Size == 8 ? windowStyle.ToInt64() : windowStyle.ToInt32()) & StyleMask));
			WinApi.SetWindowPos(new HandleRef(null, hWnd), WinApi.HWND_TOPMOST, x, y, width, height, SwpMoveFlags);			
		}
	}
}
