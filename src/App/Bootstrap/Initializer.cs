using System;
using System.Collections.Generic;
using System.IO;
namespace App.Bootstrap
{
	/// <summary>
	/// The one-time start-up step: loads the string table.
	/// </summary>
	internal static class Initializer
	{
		private static readonly Object s_lock = new Object();
		private static Dictionary<Int32, String> s_strings;

		/// <summary>
		/// The string table, read once from StringResources.txt beside the assembly, one id=text a
		/// line; empty when there is no table.
		/// </summary>
		public static Dictionary<Int32, String> Strings
		{
			get
			{
				Initialize();
				return s_strings;
			}
		}

		public static void Initialize()
		{
			lock ( s_lock )
			{
				if ( null != s_strings )
					return;
				var strings = new Dictionary<Int32, String>();
				String path = Path.Combine( Path.GetDirectoryName( typeof( Initializer ).Assembly.Location ), "StringResources.txt" );
				if ( File.Exists( path ) )
				{
					foreach ( String line in File.ReadAllLines( path ) )
					{
						Int32 split = line.IndexOf( '=' );
						Int32 id;
						if ( 0 < split && Int32.TryParse( line.Substring( 0, split ), out id ) )
							strings[ id ] = line.Substring( split + 1 );
					}
				}
				s_strings = strings;
			}
		}
	}
}
