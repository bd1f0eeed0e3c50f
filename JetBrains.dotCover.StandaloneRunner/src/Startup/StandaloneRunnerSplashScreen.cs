/*
 * WPF splash screen built from a resource image and shown without automatic closing. Closing is
 * queued on the current dispatcher at Loaded priority, so it fades out only after the message loop
 * processes that work.
 */
using System;
using System.Windows;
using System.Windows.Threading;
using JetBrains.Util.Logging;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  internal class StandaloneRunnerSplashScreen : SplashScreen
  {
    private StandaloneRunnerSplashScreen()
      : base(@"Resources\SplashScreenImage.png") {}

    public static void Show()
    {
      StandaloneRunnerSplashScreen splashScreen = new StandaloneRunnerSplashScreen();
      splashScreen.Show(false);
      Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action<SplashScreen>)CloseSplashScreen, splashScreen);
    }

    private static void CloseSplashScreen(SplashScreen splash)
    {
      try
      {
        // Fades over 0.3 seconds; if that throws, an immediate close is tried and any further
        // failure is swallowed.
        splash.Close(TimeSpan.FromSeconds(0.3));
      }
      catch
      {
        Logger.CatchSilent(() => splash.Close(TimeSpan.Zero));
      }
    }
  }
}
