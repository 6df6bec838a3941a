/*
 * Maps a mode string to an action in a Windows Media Center add-in. RunCommand turns one of three
 * uppercased keys into a second key for Execute. Execute either asks the current add-in host to go
 * full screen or starts a process for a fixed application and entry point through LaunchAndWait.
 * Each path reports success as a bool, and an empty or unmatched key gives false. TryLaunch splits
 * a command line and starts it without waiting.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Microsoft.MediaCenter;
using Microsoft.MediaCenter.Hosting;

namespace MediaCenterLauncher
{
	internal class AddInLauncher : IDisposable
	{
		private readonly Guid applicationId;

		private readonly Guid entryPointId;

		private bool disposed;

		/// <summary>
		/// Initialize runs before the guid check, so it has already happened when the constructor
		/// throws on an empty guid.
		/// </summary>
		public AddInLauncher(Guid applicationId, Guid entryPointId)
		{
			App.Bootstrap.Initializer.Initialize();

			if (Guid.Empty == applicationId || Guid.Empty == entryPointId)
			{
				throw new ArgumentOutOfRangeException();
			}
			this.applicationId = applicationId;
			this.entryPointId = entryPointId;
		}

		~AddInLauncher()
		{
			this.Dispose(false);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only flips the flag the first time, so a later call from Dispose or the finalizer
		/// changes nothing.
		/// </summary>
		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}
		}

		public static bool RunCommand(string mode)
		{
			if (string.IsNullOrEmpty(mode))
			{
				return false;
			}
			bool result = false;
			// Uppercasing makes the match case-insensitive; a key matching none of the three
			// branches leaves result false.
			string key = mode.ToUpper();
			if (key == StringResources.StringLookup.hOhglr95d(2036))
			{
				result = AddInLauncher.Execute(StringResources.StringLookup.hOhglr95d(2102));
			}
			else if (key == StringResources.StringLookup.hOhglr95d(2060))
			{
				result = AddInLauncher.Execute(StringResources.StringLookup.hOhglr95d(2182));
			}
			else if (key == StringResources.StringLookup.hOhglr95d(2078))
			{
				result = AddInLauncher.Execute(StringResources.StringLookup.hOhglr95d(2262));
			}
			return result;
		}

		public static bool Execute(string mode)
		{
			if (string.IsNullOrEmpty(mode))
			{
				return false;
			}
			bool result = false;
			string key = mode.ToUpper();
			if (key == StringResources.StringLookup.hOhglr95d(2342))
			{
				result = AddInLauncher.TryEnterFullScreen();
			}
			else if (key == StringResources.StringLookup.hOhglr95d(2422))
			{
				result = AddInLauncher.LaunchAndWait(
					new Guid(StringResources.StringLookup.hOhglr95d(2582)),
					new Guid(StringResources.StringLookup.hOhglr95d(2662)),
					StringResources.StringLookup.hOhglr95d(2742));
			}
			else if (key == StringResources.StringLookup.hOhglr95d(2502))
			{
				result = AddInLauncher.LaunchAndWait(
					new Guid(StringResources.StringLookup.hOhglr95d(2884)),
					new Guid(StringResources.StringLookup.hOhglr95d(2964)),
					StringResources.StringLookup.hOhglr95d(3044));
			}
			return result;
		}

		/// <summary>
		/// Walks host, environment and experience in turn, returning false at the first null; any
		/// exception from the host also yields false.
		/// </summary>
		public static bool TryEnterFullScreen()
		{
			try
			{
				AddInHost current = AddInHost.Current;
				if (current == null)
				{
					return false;
				}
				else
				{
					MediaCenterEnvironment mediaCenterEnvironment = current.MediaCenterEnvironment;
					if (mediaCenterEnvironment == null)
					{
						return false;
					}
					else
					{
						MediaExperience mediaExperience = mediaCenterEnvironment.MediaExperience;
						if (mediaExperience == null)
						{
							return false;
						}
						else
						{
							mediaExperience.GoToFullScreen();
							return true;
						}
					}
				}
			}
			catch
			{
				return false;
			}
		}

		public static bool TryLaunch(string command)
		{
			if (string.IsNullOrEmpty(command))
			{
				return false;
			}
			// The program is the quoted part when the command starts with a quote, else the text
			// up to the first space; the rest are its arguments.
			int start = command[0] == '"' ? 1 : 0;
			// For "notepad a.txt", start is 0 and end is 7, giving program "notepad" and arguments
			// "a.txt". With no space, end becomes the length and the arguments are empty.
			int end = command.IndexOf(start == 1 ? '"' : ' ', start);
			if (end < 0)
			{
				end = command.Length;
			}
			string arguments = end < command.Length ? command.Substring(end + 1).Trim() : string.Empty;
			try
			{
				// Environment variables are expanded in the program part only, not in the
				// arguments.
				using (Process process = Process.Start(new ProcessStartInfo(Environment.ExpandEnvironmentVariables(command.Substring(start, end - start)), arguments)))
				{
					// A null process from Process.Start counts as failure.
					return process != null;
				}
			}
			catch
			{
				// A program that fails to start is reported as false, as TryEnterFullScreen does.
				return false;
			}
		}

		public static bool LaunchAndWait(Guid applicationId, Guid entryPointId, string argument)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo(Environment.ExpandEnvironmentVariables(StringResources.StringLookup.hOhglr95d(3186)), AddInLauncher.BuildArguments(applicationId, entryPointId, argument));
			Process process = new Process();
			bool result;
			try
			{
				process.StartInfo = startInfo;
				process.Start();
				// True only if the process exits within five seconds; a process still running then
				// gives false but is not stopped.
				result = process.WaitForExit(5000);
			}
			finally
			{
				// Close frees the process handle whether Start and the wait succeeded or threw.
				process.Close();
				process = null;
			}
			return result;
		}

		private static string BuildArguments(Guid applicationId, Guid entryPointId, string argument)
		{
			// Fills the looked-up template with both guids and the argument, using the invariant
			// culture so the text does not vary with the user's locale.
			return string.Format(CultureInfo.InvariantCulture, StringResources.StringLookup.hOhglr95d(3250), new object[]
			{
				applicationId.ToString(StringResources.StringLookup.hOhglr95d(3306)),
				entryPointId.ToString(StringResources.StringLookup.hOhglr95d(3312)),
				argument
			});
		}
	}
}
