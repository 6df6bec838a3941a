using System;
namespace Dalvavia.Framework.MediaCenter
{
	/// <summary>
	/// Declares the application id and entry point id an add-in is registered under.
	/// </summary>
	[AttributeUsage( AttributeTargets.Class, Inherited = false )]
	public sealed class EntryPointAttribute : Attribute, IMediaCenterAddIn
	{
		public EntryPointAttribute( String appId, String entryPointId )
		{
			AppId = new Guid( appId );
			EntryPointId = new Guid( entryPointId );
		}
		public Guid AppId { get; private set; }
		public Guid EntryPointId { get; private set; }
	}

	/// <summary>
	/// Recognizes an entry point written as application id and entry point id.
	/// </summary>
	public static class EntryPoint
	{
		/// <summary>
		/// True when the text is an application GUID and an entry point GUID joined by a backslash.
		/// </summary>
		public static Boolean IsMatch( String text )
		{
			Int32 split = text.IndexOf( '\\' );
			Guid id;
			return 0 <= split
				&& Guid.TryParse( text.Substring( 0, split ), out id )
				&& Guid.TryParse( text.Substring( split + 1 ), out id );
		}
	}
}
