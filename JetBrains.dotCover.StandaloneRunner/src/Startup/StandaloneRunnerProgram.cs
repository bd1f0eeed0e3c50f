/*
 * Entry point. It refuses to start when the build's run-permission check fails, then parses the
 * command line and initializes logging. Next it builds the shell host for the entry-point zone
 * with three host mixins, shows a splash screen and runs the message loop. Exceptions from host
 * creation or the loop are logged and shown in a message box.
 */
using System;
using System.Windows;
using JetBrains.Application.Env;
using JetBrains.Application.Environment.HostParameters;
using JetBrains.Application.Hosting;
using JetBrains.dotCover.Resources;
using JetBrains.dotCover.Resources.Registry;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  internal static class StandaloneRunnerProgram
  {
    private static readonly IJetHostMixin[] ourStandaloneMixins =
      { new InitStdWindowsAppFxHostMixin(), new NativeComponentManagerProxyHostMixin(), new ActiproControlsHostMixin() };

    /// <summary>
    /// A single-threaded apartment is required for the WPF splash screen, message box and UI loop.
    /// </summary>
    [STAThread]
    public static void Main( string[] args )
    {
      if ( !HardcodedTimeBomb.ProductIsAllowedToRun() )
      {
        ShowMessage( "This pre-release product version has expired. Please install a more recent pre-release version, or a release version of the product." );
        return;
      }

      HostCommandLine commandLine =
        new HostCommandLine( FileSystemUtil.GetCurrentDirectory(), args );
      // Done before the try block so that startup failures caught below can reach the configured
      // log file.
      StandaloneRunnerLoggerInitializer.Initialize( commandLine );

      try
      {
        ShellBasedHost shellBasedHost = new ShellBasedHost( typeof( IStandaloneRunnerEntryPointZone ), commandLine, ourStandaloneMixins );
        // Shown after the host is built but before the loop; its close is queued and only runs
        // once the loop processes the dispatcher queue.
        StandaloneRunnerSplashScreen.Show();
        shellBasedHost.RunMessageLoop();
      }
      catch ( Exception ex )
      {
        Logger.LogExceptionSilently( ex );
        ShowMessage( "Failed to start product. " + ex.Message );
      }
    }

    private static void ShowMessage( string text )
    {
      MessageBox.Show( text, "Fabrikam dotCover", MessageBoxButton.OK, MessageBoxImage.Asterisk );
    }
  }
}
