namespace ServiceControl
{
	/// <summary>
	/// Custom commands of the ValveSvc service, within the 128 to 256 range it accepts.
	/// </summary>
	internal enum ServiceCommand
	{
		HostCheckCmd = 200
	}
}
