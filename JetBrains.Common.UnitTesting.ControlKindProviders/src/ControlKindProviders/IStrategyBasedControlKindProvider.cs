/*
 * Provider contract with an integer priority, whose TryRegisterRun returns a run's control kind
 * settings for a mode, wrapped in a Lazy.
 */
using System;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders
{
    public interface IStrategyBasedControlKindProvider
    {
        int Priority { get; }

        Lazy<ControlKindSettings> TryRegisterRun(IUnitTestRun run, ControlKindProviderMode mode);
    }
}
