/*
 * Turns on the internal toolkit zone exactly when the internal-mode product activator enables the
 * internal visibility zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.Components;
using JetBrains.dotCover.Presentation.InternalToolkit;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [ZoneActivator]
  internal class StandaloneRunnerInternalModeZonesActivator : IActivate<IDotCoverInternalToolkitZone>
  {
    private readonly InternalModeProductZoneActivator myInternalModeProductZoneActivator;

    public StandaloneRunnerInternalModeZonesActivator(InternalModeProductZoneActivator internalModeProductZoneActivator)
    {
      myInternalModeProductZoneActivator = internalModeProductZoneActivator;
    }

    public bool ActivatorEnabled()
    {
      // The cast selects that activator's IInternalVisibilityZone answer, so both zones switch on
      // and off together.
      return ((IActivate<IInternalVisibilityZone>) myInternalModeProductZoneActivator).ActivatorEnabled();
    }
  }
}
