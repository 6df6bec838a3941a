using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Win32;
using Dalvavia.Framework;
using Dalvavia.Framework.MediaCenter;
using Dalvavia.Framework.Shell;
using Registration;
using ServiceControl;
namespace Dalvavia.MediaCenter.Valve
{
	/// <summary>
	/// Background service.
	/// </summary>
	[EntryPoint("{7A7D0280-7261-46C4-8687-33217C41F3BA}", "{F4CE4727-2430-4E24-BC05-938EADEB01E0}")]
	public class ValveBackgroundAddIn : MediaCenterAddIn
	{
		/// <summary>
		/// Registry path under which the start-up add-in looks for its StartupParameter value, in
		/// both current user and local machine.
		/// </summary>
		private const string SettingsKeyPath = "SOFTWARE\\Dalvavia\\Media Center\\Valve";
		private const string ExtensionsKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Media Center\\Extensions";
		private const string StartupParameterName = "StartupParameter";
		#region Initialize
		public ValveBackgroundAddIn()
		{
		}
		public override void Initialize ( Dictionary<string, object> appInfo , Dictionary<string, object> entryPointInfo )
		{
		}
		#endregion
		#region Uninitialize
		/// <summary>
		/// Created and owned by Launch. Uninitialize sets it so the blocked Launch can return, then
		/// closes and clears it.
		/// </summary>
		private ManualResetEvent mre;
		/// <summary>
		/// Set by Uninitialize, so an event that Launch creates afterwards starts set.
		/// </summary>
		private Boolean uninitialized;
		private readonly Object mreLock = new Object();
		/// <summary>
		/// Runs when the host shuts down. A null event means Launch is not waiting yet; the flag
		/// then keeps it from waiting.
		/// </summary>
		public override void Uninitialize ()
		{
			lock ( mreLock )
			{
				uninitialized = true;
				if ( mre != null )
				{
					mre.Set();
					mre.Close();
					mre = null;
				}
			}
		}
		#endregion
		#region Launch
		public override void Launch ( AddInHost host )
		{
			// Occur only if ApplicationContext is null.
			if ( null == host || null == host.ApplicationContext )
				return;
			// Stored only for the length of Launch; the finally block clears it again.
			this.AddInHost = host;
			try
			{
				// Obtain manifest information.
				var appId = new Guid( host.ApplicationContext.ApplicationInfo[ "ApplicationId" ] as String );
				// The entry id comes from StartupLaunchAddIn's attribute, so the registration
				// checked here is the start-up entry, not this background entry.
				var entryId = MediaCenterAddIn.GetEntryId<StartupLaunchAddIn>().EntryPointId;
				// Under the lock, so an Uninitialize that came first leaves the event set.
				lock ( mreLock )
					this.mre = new ManualResetEvent( uninitialized );
				// Declared within method-scope so the ManualResetEvent is preserved.
				using ( this.mre )
				// Recheck (and fix) auto-startup registration.
				using ( var startup = new GuidPairRegistration( appId , entryId ) )
				using ( var autoPlay = new AutoPlay( true ) )
				{
					autoPlay.MediaInserted += this.autoPlay_MediaInserted;
					// Blocks this launch thread until Uninitialize sets the event. AutoPlay stays
					// in the running object table meanwhile, so insert notifications keep
					// arriving.
					this.mre.WaitOne();
					// Runs after the wait, just before the using blocks remove AutoPlay from the
					// table and dispose the registration.
					startup.Register();
				}
			}
			catch ( Exception ex )
			{
				// Any failure, including an ApplicationId that is not a GUID, is shown in a dialog
				// that closes itself after 30 seconds.
				this.MediaCenterEnvironment.Dialog(
					 String.Format( StringResources.StringLookup.GetString( 3520 ) , ex.Message ) , null ,
					 new Object[] { DialogButtons.Ok } , 30 , true , null );
			}
			finally
			{
				this.AddInHost = null;
			}
		}
		#endregion
		#region SetDefaultPage
		/// <summary>
		/// Set the default page to Media Center Home page. Only works on Media Center 2.
		/// </summary>
		/// <returns>True if success.</returns>
		private Boolean SetDefaultPage()
		{
			try
			{
				// No need to set the default page for Media Center 7.
				using ( var key = Registry.CurrentUser.OpenSubKey( "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\ExtendedUI\\EventTransactionCompleted" ) )
				{
					// Key not present if Media Center 7+.
					if ( null != key )
						return false;
				}
				// CreateSubKey opens the key, or creates it when it is missing.
				RegistryKey regKey = Registry.CurrentUser.CreateSubKey( ExtensionsKeyPath );
				try
				{
					// Set the default page to Home page.
					regKey.SetValue( StartupParameterName , PageId.TV.ToString() , RegistryValueKind.String );
					return true;
				}
				finally
				{
					if ( null != regKey )
						regKey.Dispose();
				}
			}
			catch ( ArgumentException ) { }
			catch ( Exception ) { }
			return false;
		}
		#endregion
		/// <summary>
		/// Called for each insert notification. Leaving e.Cancel false makes AllowAutoPlay return
		/// 0, so AutoPlay continues.
		/// </summary>
		private void autoPlay_MediaInserted ( Object sender , AutoPlayEventArgs e )
		{
			AutorunContent type = e.ContentType;
			if ( type != AutorunContent.AutoPlayMovies )
			{
			}
		}
	}
}
