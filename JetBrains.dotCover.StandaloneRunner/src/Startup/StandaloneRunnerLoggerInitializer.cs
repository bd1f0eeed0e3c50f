/*
 * Sets up file logging only when a LogFile key is given on the command line. The optional LogLevel
 * value is passed as read, together with the startup directory.
 */
using JetBrains.Annotations;
using JetBrains.Application.Hosting;
using JetBrains.dotCover.Resources;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  internal static class StandaloneRunnerLoggerInitializer
  {
    public static void Initialize([NotNull] IHostCommandLine commandLine)
    {
      // Without LogFile nothing is initialized, even when LogLevel is present.
      if (!commandLine.IsKeyDefined("LogFile"))
        return;

      DotCoverLoggerInitializer.Initialize("dotCover Standalone Runner", commandLine.StartupDirectory,
        commandLine.TryGetKeyValue("LogFile"),
        commandLine.TryGetKeyValue("LogLevel"));
    }
  }
}
