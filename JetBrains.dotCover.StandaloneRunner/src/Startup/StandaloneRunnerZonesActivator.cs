/*
 * Zone activator for the standalone runner that switches on the product, environment UI, external
 * workspace, profiler history and activity tracking zones. ActivatorEnabled always returns true,
 * so these zones are activated unconditionally.
 */
using JetBrains.Application;
using JetBrains.Application.Environment;
using JetBrains.dotCover.Core.Environment.ActivityTracking;
using JetBrains.dotCover.Core.Workspaces;
using JetBrains.dotCover.Resources;
using JetBrains.Platform.BrowserManager.Zones;
using JetBrains.Profiler.History.Zones;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [ZoneActivator]
  // ReSharper disable once InconsistentNaming
  internal class StandaloneRunnerZonesActivator : IActivate<IDotCoverProductZone>, 
    IActivate<Presentation.IDotCoverEnvironmentUIZone>,
    IActivate<IDotCoverExternalWorkspaceZone>, 
    IActivate<IHistoryProfilerZone>, 
    IActivate<IDotCoverActivityTrackingImplZone>
  {
    public bool ActivatorEnabled()
    {
      return true;
    }
  }
}
