/*
 * Zone marker declaring that this namespace requires the control-kind-providers zone, the unit
 * testing zone and the PSI features implementation zone.
 */
using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Common.UnitTesting.ControlKindProviders
{
  [ZoneMarker]
  public class ZoneMarker : IRequire<IDotCommonControlKindProvidersZone>,
                            IRequire<JetBrains.ReSharper.UnitTestFramework.IUnitTestingZone>,
                            IRequire<JetBrains.ReSharper.Resources.Shell.PsiFeaturesImplZone>
  {
  }
}
