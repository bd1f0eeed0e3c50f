/*
 * Marks this namespace's components as requiring the four listed zones: environment UI, history
 * profiler, standalone UI and product.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.dotCover.Presentation;
using JetBrains.dotCover.Resources;
using JetBrains.Profiler.History.Zones;

namespace JetBrains.dotCover.StandaloneRunner.Backend
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCoverEnvironmentUIZone>, IRequire<IHistoryProfilerZone>, IRequire<IStandaloneUIZone>, IRequire<IDotCoverProductZone>
  {
  }
}
