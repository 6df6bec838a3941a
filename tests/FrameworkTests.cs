/*
 * Drives AutoPlay through its IQueryCancelAutoPlay interface and its registry registration, and
 * checks EntryPoint.IsMatch on sample texts.
 */
using System;
using Dalvavia.Framework.MediaCenter;
using Dalvavia.Framework.Shell;
using Microsoft.Win32;
using Xunit;

namespace Dalvavia.MediaCenter.Valve.Tests
{
	public class AutoPlayTests
	{
		private const String CancelAutoPlayKeyPath = @"SOFTWARE\Microsoft\Windows\CurrentVersion\explorer\AutoPlayHandlers\CancelAutoPlay\CLSID";

		[Fact]
		public void AllowAutoPlayRaisesMediaInsertedAndCancelsOnRequest()
		{
			using ( var autoPlay = new AutoPlay() )
			{
				IQueryCancelAutoPlay shell = autoPlay;
				// With no MediaInserted handler attached, AllowAutoPlay returns 0 and lets
				// AutoPlay go ahead.
				Assert.Equal( 0, shell.AllowAutoPlay( "F:\\", AutorunContent.AutoPlayMusics, "NONE", 1 ) );
				AutoPlayEventArgs seen = null;
				Boolean cancel = false;
				autoPlay.MediaInserted += ( sender, e ) => { seen = e; e.Cancel = cancel; };
				// The handler records the arguments and copies the local cancel flag into Cancel.
				// While the flag is false the call returns 0, and after it is set the identical
				// call returns 1.
				Assert.Equal( 0, shell.AllowAutoPlay( "E:\\", AutorunContent.AutoPlayMovies, "HOLIDAY", 1234 ) );
				Assert.Equal( "E:\\", seen.Path );
				Assert.Equal( AutorunContent.AutoPlayMovies, seen.ContentType );
				Assert.Equal( "HOLIDAY", seen.Label );
				Assert.Equal( 1234, seen.SerialNumber );
				cancel = true;
				Assert.Equal( 1, shell.AllowAutoPlay( "E:\\", AutorunContent.AutoPlayMovies, "HOLIDAY", 1234 ) );
			}
		}

		[Fact]
		public void RegisterHandlerWritesAndUnregisterHandlerRemovesClassId()
		{
			// The CLSID key is created beforehand so OpenSubKey below yields a key even when
			// registration has written nothing.
			Registry.LocalMachine.CreateSubKey( CancelAutoPlayKeyPath ).Dispose();
			AutoPlay.RegisterHandler( typeof( AutoPlay ) );
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( CancelAutoPlayKeyPath ) )
				Assert.Contains( "{525521EB-A0FC-4549-8947-1C9A03F4F749}", key.GetValueNames() );
			AutoPlay.UnregisterHandler( typeof( AutoPlay ) );
			using ( RegistryKey key = Registry.LocalMachine.OpenSubKey( CancelAutoPlayKeyPath ) )
				Assert.DoesNotContain( "{525521EB-A0FC-4549-8947-1C9A03F4F749}", key.GetValueNames() );
		}
	}

	public class EntryPointTests
	{
		[Theory]
		[InlineData( "{4E3CB5F1-E8DA-49e3-83F3-B2FF31D43A31}\\{4D1299BB-CEF9-4DB4-91A5-4509D650F550}", true )]
		[InlineData( "{4E3CB5F1-E8DA-49e3-83F3-B2FF31D43A31}", false )]
		[InlineData( "{4E3CB5F1-E8DA-49e3-83F3-B2FF31D43A31}\\TV", false )]
		[InlineData( "C:\\Games\\play.exe", false )]
		public void IsMatchNeedsTwoGuidsJoinedByBackslash( String text, Boolean expected )
		{
			Assert.Equal( expected, EntryPoint.IsMatch( text ) );
		}
	}
}
