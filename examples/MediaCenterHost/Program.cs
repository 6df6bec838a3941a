using System;
using System.Collections.Generic;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
namespace MediaCenterHost
{
	/// <summary>
	/// Does Media Center's part for one add-in: MediaCenterHost ClassName [Name=Value ...].
	/// ApplicationId goes into the application info, every other pair into the entry point info.
	/// </summary>
	internal static class Program
	{
		private static Int32 Main( String[] args )
		{
			var appInfo = new Dictionary<String, Object>();
			var entryPointInfo = new Dictionary<String, Object>();
			for ( Int32 i = 1; args.Length > i; i++ )
			{
				String[] pair = args[ i ].Split( new Char[] { '=' }, 2 );
				( "ApplicationId" == pair[ 0 ] ? appInfo : entryPointInfo )[ pair[ 0 ] ] = 1 < pair.Length ? pair[ 1 ] : String.Empty;
			}
			Object addIn = Activator.CreateInstance( typeof( Dalvavia.MediaCenter.Valve.StartMenu ).Assembly.GetType( args[ 0 ], true ) );
			AddInHost.Current = new AddInHost( new MediaCenterEnvironment(), new ApplicationContext( appInfo, entryPointInfo ) );
			( (IAddInModule) addIn ).Initialize( appInfo, entryPointInfo );
			// Launch runs on its own thread, as Media Center runs it; the host runs down when it
			// returns or when a line (or the end) of standard input is read.
			var done = new ManualResetEvent( false );
			Int32 exitCode = 0;
			var launch = new Thread( () =>
			{
				try
				{
					( (IAddInEntryPoint) addIn ).Launch( AddInHost.Current );
				}
				catch ( Exception ex )
				{
					Console.Error.WriteLine( "Launch failed: {0}", ex );
					exitCode = 1;
				}
				done.Set();
			} );
			launch.Start();
			new Thread( () => { Console.In.ReadLine(); done.Set(); } ) { IsBackground = true }.Start();
			done.WaitOne();
			( (IAddInModule) addIn ).Uninitialize();
			launch.Join();
			return exitCode;
		}
	}
}
