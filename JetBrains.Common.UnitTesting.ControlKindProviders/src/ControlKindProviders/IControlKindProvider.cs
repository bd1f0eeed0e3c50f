/*
 * Defines two provider modes, coverage and performance, and a provider that registers a launch
 * under a mode and returns control kind settings for each run.
 */
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders
{
    public enum ControlKindProviderMode
    {
        Coverage,
        Performance
    }

    public interface IControlKindProvider
    {
        ControlKindSettings GetSettings(IUnitTestRun run);

        void RegisterLaunch(IUnitTestLaunch launch, ControlKindProviderMode mode);
    }
}
