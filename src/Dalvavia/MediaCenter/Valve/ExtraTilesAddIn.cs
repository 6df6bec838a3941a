using System;
using System.Collections.Generic;
using System.ServiceProcess;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Win32;
using Dalvavia.Framework;
using Dalvavia.Framework.MediaCenter;
using MediaCenterLauncher;
namespace Dalvavia.MediaCenter.Valve
{
	/// <summary>
	/// Add-In that runs its stored start command.
	/// </summary>
	public class ExtraTilesAddIn : MediaCenterAddIn
	{
		#region Initialize
		/// <summary>
		/// Null when the entry point info has no StartCmd entry or its value is not a string.
		/// </summary>
		private String m_command;
		public override void Initialize(Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo)
		{
			// Load the stored command line.
			if ( entryPointInfo.ContainsKey( "StartCmd" ) )
				m_command = entryPointInfo[ "StartCmd" ] as String;
		}
		#endregion
		#region Uninitialize
		public override void Uninitialize()
		{
		}
		#endregion
		#region Launch
		public override void Launch(AddInHost host)
		{
			// Occur only if ApplicationContext is null.
			if (null == host || null == host.ApplicationContext)
				return;
			this.AddInHost = host;
			try
			{
				// The stored command is tried first. The entry point info is read again and passed
				// to TryLaunch only when RunCommand reports failure.
				if ( AddInLauncher.RunCommand( m_command ) )
					return;
				// The indexer throws KeyNotFoundException when StartCmd is missing, which ends in
				// the catch dialog. A null or non-string value becomes an empty string.
				var cmd = host.ApplicationContext.EntryPointInfo[ "StartCmd" ] as String ?? String.Empty;
				if ( AddInLauncher.TryLaunch( cmd ) )
					return;
			}
			catch (Exception ex)
			{
				this.MediaCenterEnvironment.Dialog(
					 String.Format(StringResources.StringLookup.GetString(3766), ex.Message), null,
					 new Object[] { DialogButtons.Ok }, 30, true, null);
			}
			finally
			{
				// Closes the application on every path, whether it succeeds, fails or returns
				// early, so the tile does not leave the host open.
				if ( null != host.ApplicationContext )
					host.ApplicationContext.CloseApplication();
				this.AddInHost = null;
			}
		}
		#endregion
	}
}
namespace ServiceControl
{
	/// <summary>
	/// Wrapper class for communicate with the ValveSvc service.
	/// </summary>
	internal partial class ValveServiceController : IDisposable
	{
		private const String ServiceName = "YammmValveSvc";
		private readonly ServiceController serviceController;
		/// <summary>
		/// Instance dispose flag.
		/// </summary>
		private Boolean disposed;
		/// <summary>
		/// Constructor.
		/// </summary>
		public ValveServiceController()
		{
			serviceController = new ServiceController( ServiceName );
		}
		/// <summary>
		/// Destructor.
		/// </summary>
		~ValveServiceController()
		{
			// The finalizer passes false so the managed ServiceController, which may already be
			// finalized, is not touched.
			Dispose( false );
		}
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}
		/// <summary>
		/// Cleanup logic.
		/// </summary>
		/// <param name="disposing">True if called manually, false if by the CLR.</param>
		private void Dispose( Boolean disposing )
		{
			if ( !disposed )
			{
				// Don't call instance methods of other object. Only called by the Main Thread on Main Dispose().
				if ( disposing )
				{
					serviceController.Dispose();
				}
				// Set outside the disposing branch, so a second call of either kind does nothing.
				disposed = true;
			}
		}
		/// <summary>
		/// Execute the command.
		/// </summary>
		/// <param name="cmdId"></param>
		public void SendCommand( ServiceCommand cmdId )
		{	
			// Adjusting according to the session.
			Int32 cmd = (UInt16) cmdId;
			// For HostCheckCmd the current session id is subtracted. For example, a command value
			// of 200 in session 2 is sent as 198, and it is sent only if the result stays within
			// 128 to 256.
			if ( ServiceCommand.HostCheckCmd == cmdId )
			{
				Int32 sessionId = 0;
				using ( var proc = System.Diagnostics.Process.GetCurrentProcess() )
				{
					sessionId = proc.SessionId;
				}
				cmd -= sessionId;
			}
			// Wait until the service status is running. On a timeout the check below decides.
			if ( ServiceControllerStatus.Running != serviceController.Status )
				try
				{
					serviceController.WaitForStatus( ServiceControllerStatus.Running, new TimeSpan( 0, 0, 5 ) );
				}
				catch ( System.ServiceProcess.TimeoutException ) { }
			// Check, once more is the service is ready to accept commands.
			if ( ( ServiceControllerStatus.Running == serviceController.Status ) && ( 128 <= cmd ) && ( 256 >= cmd ) )
				serviceController.ExecuteCommand( cmd );
		}
	}
}
