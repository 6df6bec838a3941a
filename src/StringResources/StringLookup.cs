using System;
namespace StringResources
{
	/// <summary>
	/// Looks up the program's strings by id in the table that the start-up step loads.
	/// </summary>
	internal static class StringLookup
	{
		/// <summary>
		/// The text stored under the id, or an empty string when the table lacks it.
		/// </summary>
		public static String GetString( Int32 id )
		{
			String text;
			if ( App.Bootstrap.Initializer.Strings.TryGetValue( id, out text ) )
				return text;
			return String.Empty;
		}

		public static String hOhglr95d( Int32 id )
		{
			return GetString( id );
		}
	}
}
