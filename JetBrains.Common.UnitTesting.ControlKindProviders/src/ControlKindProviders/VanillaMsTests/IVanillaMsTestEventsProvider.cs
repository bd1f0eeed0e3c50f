/*
 * Subscribes to a run's test events, with a string callback on test start and a plain callback on
 * end.
 */
using System;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
    public interface IVanillaMsTestEventsProvider
    {
        void Subscribe(IUnitTestRun run, Action<string> onTestStarted, Action onTestEnded);
    }
}
