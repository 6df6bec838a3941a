/*
 * Declares an empty public class that has no members or behavior.
 */
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;
using Dalvavia.Framework;
using Dalvavia.Framework.MediaCenter;
namespace Dalvavia.MediaCenter.Valve
{
	public class StartMenu
	{
	}
}
