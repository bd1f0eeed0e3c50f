using JetBrains.Application.BuildScript.Application.Zones;

namespace JetBrains.dotCover.StandaloneRunner
{
  /// <summary>
  /// The zone the runner's host starts from; it brings in the standalone UI zone that the backend
  /// needs and that no activator activates.
  /// </summary>
  public interface IStandaloneRunnerEntryPointZone : IZone, IRequire<IStandaloneUIZone>
  {
  }
}
