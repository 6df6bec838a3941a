using System;
using System.Collections.Generic;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Win32;
using Dalvavia.Framework;
using Dalvavia.Framework.MediaCenter;
using System.Reflection;
using Registration;
using MediaCenterLauncher;
namespace Dalvavia.MediaCenter.Valve
{
	/// <summary>
	/// Setup application startup to allow automatic start with the application container.
	/// </summary>
	[EntryPoint( "{4E3CB5F1-E8DA-49e3-83F3-B2FF31D43A31}", "{4D1299BB-CEF9-4DB4-91A5-4509D650F550}" )]
	public class StartupLaunchAddIn : MediaCenterAddIn
	{
		#region Initialize
		/// <summary>
		/// Called when the add-in process is initializing. This method is executed on the primary application
		/// thread and is executed after the remoting infrastructure is available, however is is executed before
		/// any requests come in.
		/// </summary>
		/// <param name="appInfo">A collection containing information about the application.</param>
		/// <param name="entryPointInfo">The list of key-value pairs for this entry point.</param>
		public override void Initialize ( Dictionary<String, Object> appInfo , Dictionary<String, Object> entryPointInfo )
		{
		}
		#endregion

		#region Uninitialize
		/// <summary>
		/// Called when the add-in process is running down.  This method is called after all request threads
		/// have quiesced, and before the remoting infrastructure has been revoked.
		/// </summary>
		public override void Uninitialize()
		{
		}
		#endregion

		#region Launch
		public override void Launch(AddInHost host)
		{
			if ( null == host || null == host.ApplicationContext )
				return;
			this.AddInHost = host;
			try
			{
				// Get the string value from registry.
				String run = null;
				// Current user is checked first, then local machine; the first non-blank value
				// wins.
				RegistryKey[] regKeys = { Registry.CurrentUser, Registry.LocalMachine };
				foreach (RegistryKey regKey in regKeys)
				{
					// Errors reading one hive, such as denied access, are ignored so the other
					// hive is still tried.
					try
					{
						// Open the startup registry.
						using (RegistryKey key = regKey.OpenSubKey( "SOFTWARE\\Dalvavia\\Media Center\\Valve" ))
						{
							if ( null != key )
							{
								run = key.GetValue( "StartupParameter", null ) as String;
								if ( !String.IsNullOrWhiteSpace( run ) )
								{
									break;
								}
							}
						}
					}
					catch 
					{
					}
				}
				// With no configured value, nothing is launched, but the finally block still
				// rechecks registration.
				if ( String.IsNullOrWhiteSpace( run ) )
					return;
				LaunchStartup( run );
			}
			catch (Exception ex)
			{
				this.MediaCenterEnvironment.Dialog(
					 String.Format(StringResources.StringLookup.GetString(4884), ex.Message), null,
					 new Object[] { DialogButtons.Ok }, 30, true, null);
			}
			finally
			{
				// Recheck and restore the Media Center Software Experience.
				EnableStartupLaunch();
				// Remove the add-in before dispose.
				this.AddInHost = null;
			}
		}
		#endregion

		/// <summary>
		/// Recheck the automatic startup registration of this entry point.
		/// </summary>
		public Boolean EnableStartupLaunch()
		{
			// Needs AddInHost, so it must run before the finally block clears it. It throws if
			// EntryId is missing or is not a GUID.
			String appId = AddInHost.ApplicationContext.ApplicationInfo[ "ApplicationId" ] as String;
			String entryId = AddInHost.ApplicationContext.EntryPointInfo[ "EntryId" ] as String;
			return GuidPairRegistration.EnsureRegistered(
				 new Guid( appId ),
				 new Guid( entryId ) );
		}

		/// <summary>
		/// Navigate to a specific Page.
		/// </summary>
		/// <param name="pageId"></param>
		public void NavigateToPage(PageId pageId)
		{
			// Pages matched by the filter are skipped without notice.
			if ( !OTsYCEN2wWAxKMo5Ix.PageNavigationFilter.IsFiltered( pageId ) )
				MediaCenterEnvironment.NavigateToPage( pageId, null );
		}
		/// <summary>
		/// Start the stored command line.
		/// </summary>
		/// <param name="args"></param>
		public void LaunchStartup(Object args)
		{
			// A non-string argument becomes null and does nothing.
			LaunchStartup( args as String );
		}
		public void LaunchStartup ( String run )
		{
			// Launch application here.
			if ( String.IsNullOrWhiteSpace( run ) )
				return;
			// Three forms are checked in order: a PageId name, then an application\entry GUID
			// pair, then a command line. Enum.IsDefined is case-sensitive.
			if ( Enum.IsDefined( typeof(PageId), run ) )
			{
				PageId page = (PageId) Enum.Parse( typeof(PageId), run );
				this.NavigateToPage( page );
				return;
			}
			// Check if we have all the GUIDs in our command. This means that we can launch the guide
			// with no other processing.
			if ( EntryPoint.IsMatch( run ) )
			{
				// Splits at the first backslash into at most two parts, the application id and
				// then the entry id.
				String[] ids = run.Split( new Char[] { '\\' }, 2 );
				this.MediaCenterEnvironment.LaunchEntryPoint( new Guid( ids[ 0 ] ), new Guid( ids[ 1 ] ), new Object[0] );
				return;
			}
			AddInLauncher.RunCommand(run);
		}
	}
}
