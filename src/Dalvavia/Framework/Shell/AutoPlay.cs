using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security;
using System.Security.Permissions;
using System.Security.Principal;
using System.Windows.Forms;
using Microsoft.Win32;
namespace Dalvavia.Framework.Shell
{
	/// <summary>
	/// This class is the AutoPlay monitor class. It is just an IQueryCancelAutoPlay
	/// implementation.
	/// </summary>
	[Guid( "525521EB-A0FC-4549-8947-1C9A03F4F749" )]
	[ComVisible( true )]
	[ClassInterface( ClassInterfaceType.None )]
	public class AutoPlay : IDisposable, IQueryCancelAutoPlay
	{
		[DllImport( "ole32.dll", ExactSpelling = true, CharSet = CharSet.Unicode, PreserveSig = false )]
		private static extern IMoniker CreateItemMoniker(
			[In] String lpszDelim,
			[In] String lpszItem );

		[DllImport( "ole32.dll" )]
		private static extern Int32 CreateClassMoniker(
			[In] ref Guid rclsid, out IMoniker ppmk );

		[DllImport( "ole32.dll" )]
		private static extern Int32 GetRunningObjectTable(
			[In] UInt32 reserved, out IRunningObjectTable pprot );

		private const String CancelAutoPlayKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\explorer\\AutoPlayHandlers\\CancelAutoPlay\\CLSID";

		/// <summary>
		/// Passed to Register so the table holds a strong reference that keeps this object alive
		/// while it is registered.
		/// </summary>
		private const Int32 RotFlagsRegistrationKeepsAlive = 1;

		private Boolean m_disposed;
		/// <summary>
		/// -1 means not registered. Any other value is the cookie returned by Register, which
		/// Revoke needs.
		/// </summary>
		private Int32 m_cookie;

		/// <summary>
		/// Event fired when media has first finished scanning on insert.
		/// </summary>
		public event AutoPlayEventHandler MediaInserted;

		public AutoPlay()
			: this( false )
		{
		}

		/// <summary>
		/// With true, registers immediately, so construction throws if the table or moniker cannot
		/// be obtained.
		/// </summary>
		public AutoPlay( Boolean addToRot )
		{
			m_cookie = -1;
			if ( addToRot )
				this.AddToRot();
		}

		~AutoPlay()
		{
			this.Dispose( false );
		}

		/// <summary>
		/// Gets a value which specifies if the monitor is running.
		/// </summary>
		public Boolean IsRunning
		{
			get
			{
				return (-1 != m_cookie);
			}
		}

		/// <summary>
		/// Adds this instance to the running object table, which effectivly
		/// tells Windows that this instance is ready to monitor autoplay
		/// events.
		/// </summary>
		public void AddToRot()
		{
			// Stops a second call from registering twice and overwriting the first cookie.
			if ( this.IsRunning )
				return;

			IRunningObjectTable rot = null;
			IMoniker moniker = null;

			try
			{
				Marshal.ThrowExceptionForHR( GetRunningObjectTable( 0, out rot ) );
				// The moniker is built from a class id read from string resources. A string that
				// is not a GUID throws FormatException before anything is registered.
				Guid appGuid = new Guid( StringResources.StringLookup.GetString( 4332 ) );

				Marshal.ThrowExceptionForHR( CreateClassMoniker( ref appGuid, out moniker ) );

				m_cookie = rot.Register(
					 RotFlagsRegistrationKeepsAlive,
					 this,
					 moniker );
			}
			finally
			{
				// The table and moniker are released in every case. Registration holds its own
				// references.
				if ( null != rot )
				{
					Marshal.ReleaseComObject( rot );
					rot = null;
				}
				if ( null != moniker )
				{
					Marshal.ReleaseComObject( moniker );
					moniker = null;
				}
			}
		}

		/// <summary>
		/// Removes this instance from the running object table and therefore
		/// it will no longer be able to monitor for AutoPlay events.
		/// </summary>
		public void RemoveFromRot()
		{
			if ( !this.IsRunning )
				return;

			IRunningObjectTable rot = null;

			try
			{
				Marshal.ThrowExceptionForHR( GetRunningObjectTable( 0, out rot ) );
				// Failures are swallowed so disposal always proceeds, and the finally block resets
				// the cookie even if Revoke fails.
				rot.Revoke( m_cookie );
			}
			catch
			{
				//  ignored.
			}
			finally
			{
				if ( null != rot )
				{
					Marshal.ReleaseComObject( rot );
					rot = null;
				}
				m_cookie = -1;
			}
		}

		/// <summary>
		/// Fires the MediaInserted event.
		/// </summary>
		/// <param name="e">Parameters for raising this event.</param>
		private void OnMediaInsert( AutoPlayEventArgs e )
		{
			// Raised synchronously on the caller's thread, so handlers can set Cancel before the
			// result is returned.
			if ( null != this.MediaInserted )
				this.MediaInserted( this, e );
		}

		#region IDisposable Members

		/// <summary>
		/// Releases resources used by this instance.
		/// </summary>
		public void Dispose()
		{
			this.Dispose( true );
			GC.SuppressFinalize( this );
		}

		/// <summary>
		/// Releases resources used by this instance.
		/// </summary>
		/// <param name="isManual">True if this is a manual call.</param>
		private void Dispose( bool isManual )
		{
			// Both manual and finalizer disposal revoke the registration, because the table entry
			// is not a managed resource.
			if ( !m_disposed )
			{
				this.RemoveFromRot();
				m_disposed = true;
			}
		}

		#endregion

		#region IQueryCancelAutoPlay Members

		/// <summary>
		/// Allow autoplay method.
		/// </summary>
		/// <param name="path">Path of the drive sending the notification.</param>
		/// <param name="contentType">The type of content on the inserted media.</param>
		/// <param name="label">The drive's volume label.</param>
		/// <param name="serialNumber">The drive's serial number.</param>
		/// <returns>
		/// S_OK if autoplay should continue.
		/// S_FALSE if the system should continue on the AutoPlay process. In this case,
		/// the system will run the registered AutoPlay handlers and pass the received
		/// parameters when invoking them. Otherwise, if the handler returns an error code,
		/// autorun will not be performed.
		/// </returns>
		public int AllowAutoPlay( String path, AutorunContent contentType, String label, int serialNumber )
		{
			AutoPlayEventArgs e = new AutoPlayEventArgs( path, contentType, label, serialNumber );
			this.OnMediaInsert( e );
			// Returning 1 (S_FALSE) cancels AutoPlay for this media, and 0 lets it continue.
			if ( e.Cancel )
				return 1;
			return 0;
		}

		#endregion

		#region Windows Integration

		/// <summary>
		/// Registrar function for this class.
		/// </summary>
		/// <param name="t">Type calling the function.</param>
		[ComRegisterFunction]
		public static void RegisterHandler( Type t )
		{
			// Runs during COM registration and needs write access to the local machine hive. The
			// key must already exist.
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( CancelAutoPlayKeyPath, true ) )
			{
				key.SetValue( t.GUID.ToString( StringResources.StringLookup.GetString( 4588 ) ).ToUpper(), String.Empty );
			}
		}

		/// <summary>
		/// Unregister function for this class.
		/// </summary>
		/// <param name="t">Type calling the function.</param>
		[ComUnregisterFunction]
		public static void UnregisterHandler( Type t )
		{
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( CancelAutoPlayKeyPath, true ) )
			{
				// DeleteValue throws if the value is not present.
				key.DeleteValue( t.GUID.ToString( StringResources.StringLookup.GetString( 4774 ) ).ToUpper() );
			}
		}

		#endregion
	}
}
