/*
 * Runs each add-in through Harness.Launch, which calls Initialize and then Launch, and compares
 * the returned console text with the one-line-per-call output of the Media Center types. Tests
 * that check the ms-media-stream-id value clear it before launching and read it back afterwards,
 * so they rely on the assembly-wide ban on parallel tests.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.MediaCenter;
using Microsoft.Win32;
using Xunit;

namespace Dalvavia.MediaCenter.Valve.Tests
{
	public class ExtraTilesAddInTests
	{
		[Fact]
		public void StartCmdIsStartedAndApplicationClosed()
		{
			String file = Harness.NewTempPath();
			// StartCmd travels in the entry point info. The output must be exactly one
			// CloseApplication line, so no dialog may appear, and touch creating the temp file
			// proves the command really ran.
			String output = Harness.Launch( new ExtraTilesAddIn(), new Dictionary<String, Object> { { "StartCmd", "/usr/bin/touch " + file } } );
			Assert.Equal( Harness.Lines( "CloseApplication" ), output );
			Assert.True( Harness.WaitForFile( file ) );
		}

		[Fact]
		public void MissingStartCmdShowsErrorDialogAndStillCloses()
		{
			String output = Harness.Launch( new ExtraTilesAddIn(), new Dictionary<String, Object>() );
			Assert.StartsWith( "Dialog: tiles: ", output );
			Assert.EndsWith( Harness.Lines( "CloseApplication" ), output );
		}
	}

	public class StartupLaunchAddInTests
	{
		private const String SettingsKeyPath = @"SOFTWARE\Dalvavia\Media Center\Valve";
		private const String AppId = "{4e3cb5f1-e8da-49e3-83f3-b2ff31d43a31}";
		private const String EntryId = "{4d1299bb-cef9-4db4-91a5-4509d650f550}";

		/// <summary>
		/// The stream id is cleared first so that the later check sees only this launch's value.
		/// The settings key is always deleted in the finally block, so one row's StartupParameter
		/// cannot leak into the next test.
		/// </summary>
		private static String LaunchWithStartupParameter( RegistryKey hive, String parameter )
		{
			Harness.ClearStreamId();
			using ( RegistryKey key = hive.CreateSubKey( SettingsKeyPath ) )
				key.SetValue( "StartupParameter", parameter );
			try
			{
				return Harness.Launch( new StartupLaunchAddIn(), new Dictionary<String, Object> { { "EntryId", EntryId } }, AppId );
			}
			finally
			{
				hive.DeleteSubKeyTree( SettingsKeyPath );
			}
		}

		/// <summary>
		/// Each row expects a single call. A PageId name navigates, two GUIDs joined by a backslash
		/// (the form EntryPoint.IsMatch accepts) launch that entry point, and any other text, such
		/// as plum, only goes full screen.
		/// </summary>
		[Theory]
		[InlineData( "TV", "NavigateToPage: TV" )]
		[InlineData( "{0c0a0b0e-0000-4000-8000-000000000001}\\{0c0a0b0e-0000-4000-8000-000000000002}", "LaunchEntryPoint: {0c0a0b0e-0000-4000-8000-000000000001} {0c0a0b0e-0000-4000-8000-000000000002}" )]
		[InlineData( "plum", "GoToFullScreen" )]
		public void StartupParameterIsLaunchedAndRegistrationWritten( String parameter, String expected )
		{
			Assert.Equal( Harness.Lines( expected ), LaunchWithStartupParameter( Registry.CurrentUser, parameter ) );
			Assert.Equal( "MCEWMDRMNDBoost;" + AppId + ";" + EntryId, Harness.StreamId() );
		}

		[Fact]
		public void LocalMachineIsReadWhenCurrentUserHasNoValue()
		{
			Assert.Equal( Harness.Lines( "NavigateToPage: TV" ), LaunchWithStartupParameter( Registry.LocalMachine, "TV" ) );
		}

		[Fact]
		public void UndefinedPageIsNotNavigated()
		{
			// Without a host an unfiltered page would throw on the missing environment.
			Assert.Equal( String.Empty, Harness.Capture( () => new StartupLaunchAddIn().NavigateToPage( (PageId) 99 ) ) );
		}
	}

	public class ValveBackgroundAddInTests
	{
		[Fact]
		public void LaunchWritesStartupRegistrationAndReportsAutoPlayFailure()
		{
			Harness.ClearStreamId();
			String output = Harness.Launch( new ValveBackgroundAddIn(), new Dictionary<String, Object>(), "{7A7D0280-7261-46C4-8687-33217C41F3BA}" );
			// Here ole32.dll is absent, so AutoPlay cannot join the running object table.
			Assert.StartsWith( "Dialog: background: ", output );
			Assert.Contains( "ole32.dll", output );
			// The expected value has the uppercase application id lowercased, and it carries the
			// same entry point id as the StartupLaunchAddIn tests.
			Assert.Equal( "MCEWMDRMNDBoost;{7a7d0280-7261-46c4-8687-33217c41f3ba};{4d1299bb-cef9-4db4-91a5-4509d650f550}", Harness.StreamId() );
		}

		[Fact]
		public void UninitializeReleasesWaitingLaunch()
		{
			var addIn = new ValveBackgroundAddIn();
			FieldInfo field = typeof( ValveBackgroundAddIn ).GetField( "mre", BindingFlags.NonPublic | BindingFlags.Instance );
			var mre = new ManualResetEvent( false );
			field.SetValue( addIn, mre );
			var waiting = new Thread( () => mre.WaitOne() );
			waiting.Start();
			// Spin until the thread is really blocked in WaitOne; otherwise Uninitialize could set
			// the event before anyone waits, and the test would never show a waiting Launch being
			// released.
			while ( ThreadState.WaitSleepJoin != waiting.ThreadState )
				Thread.Sleep( 1 );
			addIn.Uninitialize();
			Assert.True( waiting.Join( 5000 ) );
			Assert.Null( field.GetValue( addIn ) );
		}
	}

	public class ToggleAddInTests
	{
		[Fact]
		public void ToggleDisplayAsksForSecondScreenAndStaysOpen()
		{
			String output = Harness.Launch( new ToggleDisplayAddIn(), new Dictionary<String, Object>() );
			Assert.StartsWith( "Dialog: Connect a secondary display", output );
			Assert.DoesNotContain( "CloseApplication", output );
		}

		[Fact]
		public void ToggleActiveDisplayReportsOneScreenAndCloses()
		{
			String output = Harness.Launch( new ToggleActiveDisplayAddIn(), new Dictionary<String, Object>() );
			// The dialog text is matched exactly, wording and double space included, so any change
			// to the message fails this test.
			Assert.Equal( Harness.Lines( "Dialog: Unable for find a second screen.  Come on?!?!", "CloseApplication" ), output );
		}
	}
}
