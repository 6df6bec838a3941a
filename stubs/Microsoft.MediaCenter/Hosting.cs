// Stand-in for Windows Media Center's add-in hosting types (Microsoft.MediaCenter.Hosting), which
// can't be had here: only the members the add-ins call. It does no Media Center work; each call
// writes one plain line to standard output saying what was asked.
using System;
using System.Collections.Generic;

namespace Microsoft.MediaCenter.Hosting
{
	/// <summary>
	/// The part of an add-in that the host initializes and runs down.
	/// </summary>
	public interface IAddInModule
	{
		void Initialize( Dictionary<String, Object> appInfo, Dictionary<String, Object> entryPointInfo );
		void Uninitialize();
	}

	/// <summary>
	/// The part of an add-in that the host launches.
	/// </summary>
	public interface IAddInEntryPoint
	{
		void Launch( AddInHost host );
	}

	/// <summary>
	/// What the host hands to a launched add-in.
	/// </summary>
	public class AddInHost
	{
		public AddInHost( MediaCenterEnvironment mediaCenterEnvironment, ApplicationContext applicationContext )
		{
			MediaCenterEnvironment = mediaCenterEnvironment;
			ApplicationContext = applicationContext;
		}

		/// <summary>
		/// The host of the running add-in; set by the program that loads it.
		/// </summary>
		public static AddInHost Current { get; set; }

		public MediaCenterEnvironment MediaCenterEnvironment { get; private set; }

		public ApplicationContext ApplicationContext { get; private set; }
	}

	/// <summary>
	/// The add-in's registration information and its application's life.
	/// </summary>
	public class ApplicationContext
	{
		public ApplicationContext( Dictionary<String, Object> applicationInfo, Dictionary<String, Object> entryPointInfo )
		{
			ApplicationInfo = applicationInfo;
			EntryPointInfo = entryPointInfo;
		}

		public Dictionary<String, Object> ApplicationInfo { get; private set; }

		public Dictionary<String, Object> EntryPointInfo { get; private set; }

		public void CloseApplication()
		{
			Console.WriteLine( "CloseApplication" );
		}
	}
}
