/*
 * Moves the window whose class name is "MsoEmuDdeWindow" onto the screen after its current one in
 * Screen.AllScreens order, stretches it over that screen and keeps it topmost, then tries to bring
 * it to the foreground. Media Center calls Launch with a host. The host is stored in AddInHost
 * only while Launch runs, so MediaCenterEnvironment can show dialogs, and the finally block closes
 * the application and clears it. Errors are reported in a dialog rather than thrown.
 */
namespace Dalvavia.MediaCenter.Valve
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;
    using GuidAttribute = System.Runtime.InteropServices.GuidAttribute;
    using Microsoft.MediaCenter;
    using Microsoft.MediaCenter.Hosting;

    /// See http://msdn.microsoft.com/en-us/library/windows/desktop/dd562059
    public class ToggleActiveDisplayAddIn : IAddInModule, IAddInEntryPoint
    {
        /// <summary>
        /// Set near the start of Launch and reset to null in its finally block, so it is non-null
        /// only while Launch is running.
        /// </summary>
        public AddInHost AddInHost { get; private set; }

        /// <summary>
        /// Yields null whenever AddInHost is null.
        /// </summary>
        public MediaCenterEnvironment MediaCenterEnvironment => AddInHost?.MediaCenterEnvironment;

        /// <summary>
        /// Nothing is prepared here or released in Uninitialize; all the work happens in Launch.
        /// </summary>
        public void Initialize(Dictionary<string, object> appInfo, Dictionary<string, object> entryPointInfo)
        {
        }

        public void Uninitialize()
        {
        }

        public void Launch(AddInHost host)
        {
            try
            {
                // Launch does no work without both a host and its application context.
                if (host == null || host.ApplicationContext == null)
                {
                    return;
                }

                AddInHost = host;

                // With one screen or none, there is no other screen to move the window to, so the
                // user is told and the add-in ends.
                if (1 >= Screen.AllScreens.Length)
                {
                    MediaCenterEnvironment.Dialog("Unable for find a second screen.  Come on?!?!", null, new object[] { DialogButtons.Ok }, 30, true, null);
                    return;
                }

                // Okay so my Media Center clock does not use EXTENDED_CLOCK_CLASS_NAME.
                IntPtr handle = WinApi.FindWindow("MsoEmuDdeWindow", IntPtr.Zero);
                if (IntPtr.Zero == handle)
                {
                    MediaCenterEnvironment.Dialog("Unable for find the Extended Clock window.  come on?!?!", null, new object[] { DialogButtons.Ok }, 30, true, null);
                    return;
                }

                Screen screen = Screen.FromHandle(handle);
                if (screen != null)
                {
                    Screen prime = null;
                    // Finds the window's screen in AllScreens and picks the next one, wrapping
                    // around. With three screens and the window on index 2, ++i makes 3, which is
                    // not below the length, so i becomes 0 and screen 0 is chosen.
                    for (byte i = 0; Screen.AllScreens.Length > i; i++)
                    {
                        if (screen.Equals(Screen.AllScreens[i]))
                        {
                            if (Screen.AllScreens.Length <= ++i)
                            {
                                i = 0;
                            }

                            prime = Screen.AllScreens[i];
                            break;
                        }
                    }

                    // prime stays null if the window's screen is not found in AllScreens, and then
                    // the window is left where it is.
                    if (prime != null)
                    {
                        SetExtendedClockPosition(handle, prime);
                    }
                }

                // Stay awhile, stay awhile...
                byte stop = 0;
                // SetForegroundWindow is retried until the window is in the foreground, at most
                // 100 times, so the loop cannot spin forever.
                while (handle != WinApi.GetForegroundWindow())
                {
                    WinApi.SetForegroundWindow(handle);
                    if (100 <= ++stop)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Shows the exception message to the user instead of letting it reach Media
                // Center.
                MediaCenterEnvironment.Dialog(string.Format("Yeah No Bueno: {0}", ex.Message), null, new object[] { DialogButtons.Ok }, 30, false, null);
            }
            finally
            {
                // Runs on every path, including the early returns, so the add-in's application is
                // always asked to close when Launch ends.
                AddInHost.ApplicationContext.CloseApplication();
                AddInHost = null;
            }
        }

        /// See http://social.msdn.microsoft.com/Forums/en-US/ce318e08-a667-4e1d-89c6-79166fa58fdd/screen44-allscreens-is-doubled-in-system-array?forum=csharpgeneral
        private Screen GetNvSettingsScreen()
        {
            // Returns the screen holding the window of class NVSettingsMainWindowClass, or null
            // when no such window is found.
            IntPtr handle = WinApi.FindWindow("NVSettingsMainWindowClass", IntPtr.Zero);
            if (IntPtr.Zero == handle)
            {
                return null;
            }

            return Screen.FromHandle(handle);
        }

        private void MoveNvWindowsInstance(IntPtr handle, byte prime)
        {
            // An index at or past the screen count is ignored rather than read out of range.
            if (IntPtr.Zero == handle || Screen.AllScreens.Length <= prime)
            {
                return;
            }

            SetExtendedClockPosition(handle, Screen.AllScreens[prime]);
        }

        private void SetExtendedClockPosition(IntPtr handle, Screen prime)
        {
            // Skips the move when the window is already on the target screen.
            if (IntPtr.Zero == handle || prime.Equals(Screen.FromHandle(handle)))
            {
                return;
            }

            Point point = prime.Bounds.Location;
            // Puts the window topmost at the screen's top-left corner and sizes it to the full
            // screen bounds, passing 64U as the flags.
            WinApi.SetWindowPos(new HandleRef(this, handle), WinApi.HWND_TOPMOST, point.X, point.Y, prime.Bounds.Width, prime.Bounds.Height, 64U);
            IntPtr style = WinApi.GetWindowLongPtr(handle, -16);
            // Reads the value at index -16 and writes it back with bit 0x00040000 cleared. The
            // Int32 cast keeps only the low 32 bits before masking.
            WinApi.SetWindowLongPtr(handle, -16, new IntPtr(((Int32)style) & 0xFFFBFFFF));
        }
    }
}
