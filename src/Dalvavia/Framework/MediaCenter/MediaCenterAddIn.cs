using System;
using System.Collections.Generic;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
namespace Dalvavia.Framework.MediaCenter
{
	/// <summary>
	/// Base class of the add-ins that Media Center loads through its module and entry point
	/// interfaces.
	/// </summary>
	public abstract class MediaCenterAddIn : IAddInModule, IAddInEntryPoint
	{
		#region AddInHost
		/// <summary>
		/// Set by the add-ins for the length of Launch.
		/// </summary>
		public AddInHost AddInHost { get; protected set; }
		#endregion
		#region MediaCenterEnvironment
		/// <summary>
		/// Null while there is no host.
		/// </summary>
		public MediaCenterEnvironment MediaCenterEnvironment
		{
			get
			{
				if ( null == AddInHost )
					return null;
				return this.AddInHost.MediaCenterEnvironment;
			}
		}
		#endregion
		public abstract void Initialize( Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo );
		public abstract void Uninitialize();
		public abstract void Launch( AddInHost host );
		/// <summary>
		/// Gets the application and entry point ids that the EntryPoint attribute of T declares.
		/// </summary>
		public static IMediaCenterAddIn GetEntryId<T>() where T : MediaCenterAddIn
		{
			return (IMediaCenterAddIn) Attribute.GetCustomAttribute( typeof( T ), typeof( EntryPointAttribute ) );
		}
	}
}
