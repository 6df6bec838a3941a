/*
 * Checks AddInLauncher's command lookup and process starting, mostly by running touch and waiting
 * for its file, and GuidPairRegistration's writing of the ms-media-stream-id value under the
 * current user's classes key.
 */
using System;
using System.IO;
using MediaCenterLauncher;
using Microsoft.MediaCenter.Hosting;
using Registration;
using Xunit;

namespace Dalvavia.MediaCenter.Valve.Tests
{
	public class AddInLauncherTests
	{
		[Fact]
		public void RunCommandLaunchesTableProgramWithFormattedArguments()
		{
			// The test table maps PEAR to LIME, which launches /usr/bin/touch /tmp/launched-{0}-{1}-{2}.
			String file = "/tmp/launched-0c0a0b0e000040008000000000000001-0c0a0b0e000040008000000000000002-walnut";
			File.Delete( file );
			// The lowercase pear is expected to match the table's PEAR entry.
			Assert.True( AddInLauncher.RunCommand( "pear" ) );
			Assert.True( File.Exists( file ) );
		}

		[Theory]
		[InlineData( "/usr/bin/touch {0}" )]
		[InlineData( "\"/usr/bin/touch\" {0}" )]
		public void TryLaunchStartsPlainOrQuotedProgram( String command )
		{
			String file = Harness.NewTempPath();
			Assert.True( AddInLauncher.TryLaunch( String.Format( command, file ) ) );
			Assert.True( Harness.WaitForFile( file ) );
		}

		[Fact]
		public void EmptyUnknownOrFailingInputGivesFalse()
		{
			Assert.False( AddInLauncher.RunCommand( null ) );
			Assert.False( AddInLauncher.RunCommand( String.Empty ) );
			Assert.False( AddInLauncher.RunCommand( "quince" ) );
			Assert.False( AddInLauncher.Execute( String.Empty ) );
			Assert.False( AddInLauncher.TryLaunch( String.Empty ) );
			// A program that cannot be found gives false rather than an exception.
			Assert.False( AddInLauncher.TryLaunch( "/no/such/program --now" ) );
			// With no current host, TryEnterFullScreen has no environment to call and must return
			// false.
			AddInHost.Current = null;
			Assert.False( AddInLauncher.TryEnterFullScreen() );
		}
	}

	public class GuidPairRegistrationTests
	{
		private static readonly Guid First = new Guid( "{0c0a0b0e-0000-4000-8000-000000000001}" );
		private static readonly Guid Second = new Guid( "{0c0a0b0e-0000-4000-8000-000000000002}" );
		private const String Expected = "MCEWMDRMNDBoost;{0c0a0b0e-0000-4000-8000-000000000001};{0c0a0b0e-0000-4000-8000-000000000002}";

		[Fact]
		public void EmptyIdThrows()
		{
			// An empty application id in the constructor and an empty entry point id in
			// EnsureRegistered both throw ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>( () => new GuidPairRegistration( Guid.Empty, Second ) );
			Assert.Throws<ArgumentOutOfRangeException>( () => GuidPairRegistration.EnsureRegistered( First, Guid.Empty ) );
		}

		[Fact]
		public void DisposeRegisterAndEnsureRegisteredWritePair()
		{
			Harness.ClearStreamId();
			// Disposing a registration that was never explicitly registered still writes the pair,
			// so Dispose alone is enough to register.
			new GuidPairRegistration( First, Second ).Dispose();
			Assert.Equal( Expected, Harness.StreamId() );
			Harness.ClearStreamId();
			using ( var registration = new GuidPairRegistration( First, Second ) )
			{
				Assert.True( registration.Register() );
				Assert.Equal( Expected, Harness.StreamId() );
			}
			Harness.ClearStreamId();
			Assert.True( GuidPairRegistration.EnsureRegistered( First, Second ) );
			Assert.Equal( Expected, Harness.StreamId() );
		}
	}
}
