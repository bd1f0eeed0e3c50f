/*
 * Declares that the code in this namespace requires the standalone runner entry-point zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.StandaloneRunner
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IStandaloneRunnerEntryPointZone>
  {

  }
}
