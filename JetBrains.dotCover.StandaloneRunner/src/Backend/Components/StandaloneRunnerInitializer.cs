/*
 * Decides what the runner shows first at startup. If the first non-keyed command-line argument
 * parses to an existing file, that file is opened as a snapshot; otherwise the welcome screen
 * appears. Either action is queued against the shell lifetime with a 0.3 second delay instead of
 * running inside the constructor.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Threading;
using JetBrains.DataFlow;
using JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.Threading;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerInitializer
  {
    public StandaloneRunnerInitializer(
      [NotNull] Lifetime lifetime, 
      [NotNull] IHostCommandLine commandLine,
      [NotNull] IOpenSnapshotRoutine openSnapshotRoutine,
      [NotNull] WelcomeScreenManager welcomeScreenManager,
      [NotNull] IThreading threading)
    {
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (commandLine == null)
        throw new ArgumentNullException("commandLine");
      if (openSnapshotRoutine == null)
        throw new ArgumentNullException("openSnapshotRoutine");
      if (welcomeScreenManager == null)
        throw new ArgumentNullException("welcomeScreenManager");
      if (threading == null)
        throw new ArgumentNullException("threading");

      FileSystemPath fileToOpen = null;
      // Only the first non-keyed argument counts, and TryParse yields null for text that is not a
      // valid path, which falls through to the welcome screen.
      if (commandLine.NonKeyedParameters.Count > 0)
        fileToOpen = FileSystemPath.TryParse(commandLine.NonKeyedParameters[0]);

      // For example, a path to a folder, or to a file that does not exist, fails ExistsFile and
      // also shows the welcome screen.
      if (fileToOpen != null && fileToOpen.ExistsFile)
      {
        threading.QueueAt(lifetime, "OpenSnapshot", TimeSpan.FromSeconds(0.3), () => {
          openSnapshotRoutine.OpenSnapshot(fileToOpen.FullPath, false);
        });
      }
      else
        threading.QueueAt(lifetime, "ShowWelcomeScreen", TimeSpan.FromSeconds(0.3), welcomeScreenManager.ShowWelcomeScreen);
    }
  }
}
