using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Microsoft.Win32;
using Xunit;

// The tests share the console, the registry and AddInHost.Current.
[assembly: CollectionBehavior( DisableTestParallelization = true )]

namespace Dalvavia.MediaCenter.Valve.Tests
{
	/// <summary>
	/// Does the example host's part and reads the lines the Media Center stand-in writes.
	/// </summary>
	internal static class Harness
	{
		public static String Capture( Action action )
		{
			TextWriter console = Console.Out;
			var output = new StringWriter();
			Console.SetOut( output );
			try
			{
				action();
			}
			finally
			{
				Console.SetOut( console );
			}
			return output.ToString();
		}

		public static String Launch( Object addIn, Dictionary<String, Object> entryPointInfo, String applicationId = null )
		{
			var appInfo = new Dictionary<String, Object>();
			if ( null != applicationId )
				appInfo[ "ApplicationId" ] = applicationId;
			AddInHost.Current = new AddInHost( new MediaCenterEnvironment(), new ApplicationContext( appInfo, entryPointInfo ) );
			return Capture( () =>
			{
				( (IAddInModule) addIn ).Initialize( appInfo, entryPointInfo );
				( (IAddInEntryPoint) addIn ).Launch( AddInHost.Current );
			} );
		}

		public static String Lines( params String[] lines )
		{
			return String.Concat( Array.ConvertAll( lines, line => line + Environment.NewLine ) );
		}

		public static void ClearStreamId()
		{
			using ( RegistryKey key = Registry.CurrentUser.CreateSubKey( @"Software\Classes" ) )
				key.DeleteValue( "ms-media-stream-id", false );
		}

		public static String StreamId()
		{
			using ( RegistryKey key = Registry.CurrentUser.OpenSubKey( @"Software\Classes" ) )
				return key.GetValue( "ms-media-stream-id" ) as String;
		}

		/// <summary>
		/// A started process runs on its own: waits up to five seconds for the file it makes.
		/// </summary>
		public static Boolean WaitForFile( String path )
		{
			for ( Int32 i = 0; 50 > i && !File.Exists( path ); i++ )
				Thread.Sleep( 100 );
			return File.Exists( path );
		}

		public static String NewTempPath()
		{
			return Path.Combine( Path.GetTempPath(), Guid.NewGuid().ToString( "N" ) );
		}
	}
}
