using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.Common.UnitTesting.ControlKindProviders
{
  /// <summary>
  /// The zone of the control-kind providers; the unit-test runner activates it to load them.
  /// </summary>
  public interface IDotCommonControlKindProvidersZone : IZone
  {
  }
}
