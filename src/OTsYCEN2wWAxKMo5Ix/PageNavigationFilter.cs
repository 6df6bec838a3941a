using System;
using Microsoft.MediaCenter;
namespace OTsYCEN2wWAxKMo5Ix
{
	/// <summary>
	/// Decides which pages navigation skips.
	/// </summary>
	public static class PageNavigationFilter
	{
		/// <summary>
		/// True for a page that the PageId enumeration does not define.
		/// </summary>
		public static Boolean IsFiltered( PageId pageId )
		{
			return !Enum.IsDefined( typeof( PageId ), pageId );
		}
	}
}
