// Stand-in for Windows Media Center's environment types (Microsoft.MediaCenter), which can't be
// had here: only the members the add-ins call. It does no Media Center work; each call writes one
// plain line to standard output saying what was asked, and Dialog answers with its first button.
using System;

namespace Microsoft.MediaCenter
{
	public enum DialogButtons
	{
		Ok,
		Yes,
		No
	}

	public enum DialogResult
	{
		Cancel,
		Ok,
		Yes,
		No
	}

	public enum PageId
	{
		TV
	}

	public class MediaCenterEnvironment
	{
		private readonly MediaExperience m_mediaExperience = new MediaExperience();

		public MediaExperience MediaExperience
		{
			get { return m_mediaExperience; }
		}

		/// <summary>
		/// Writes the dialog's text and answers with its first button, or Cancel without buttons.
		/// </summary>
		public DialogResult Dialog( String text, String caption, Object[] buttons, Int32 timeout, Boolean isModal, String imagePath )
		{
			Console.WriteLine( "Dialog: {0}", text );
			if ( null == buttons || 0 == buttons.Length )
				return DialogResult.Cancel;
			return (DialogResult) Enum.Parse( typeof( DialogResult ), buttons[ 0 ].ToString() );
		}

		public void NavigateToPage( PageId pageId, Object pageParameters )
		{
			Console.WriteLine( "NavigateToPage: {0}", pageId );
		}

		public void LaunchEntryPoint( Guid applicationId, Guid entryPointId, Object[] parameters )
		{
			Console.WriteLine( "LaunchEntryPoint: {0:B} {1:B}", applicationId, entryPointId );
		}
	}

	public class MediaExperience
	{
		public void GoToFullScreen()
		{
			Console.WriteLine( "GoToFullScreen" );
		}
	}
}
