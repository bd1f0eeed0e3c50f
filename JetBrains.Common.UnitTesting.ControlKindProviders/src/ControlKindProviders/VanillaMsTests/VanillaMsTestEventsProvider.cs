/*
 * Relays MSTest per-test callbacks to per-run subscribers through two signals shared by all runs.
 * The test-start signal carries the run and the test's fully qualified name, while the test-end
 * signal carries only the run.
 */
using JetBrains.Application.Components;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution.Wcf;
using JetBrains.Util;
using Microsoft.VisualStudio.TestPlatform.ObjectModel;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
  [SolutionComponent]
  public class VanillaMsTestEventsProvider : IVanillaMsTestEventsProvider, IMsTestEventsSink, IHideImplementation<DoNothingMsTestEventsSink>
  {
    private readonly ISignal<IUnitTestRun> myAfterTestCaseEnded;
    private readonly ISignal<Pair<IUnitTestRun, string>> myBeforeTestCaseStarted;

    public VanillaMsTestEventsProvider(Lifetime lifetime)
    {
      myBeforeTestCaseStarted = new Signal<Pair<IUnitTestRun, string>>(lifetime, "VanillaMsTestEventsProvider.BeforeTestCaseStarted");
      myAfterTestCaseEnded = new Signal<IUnitTestRun>(lifetime, "VanillaMsTestEventsProvider.AfterTestCaseEnded");
    }

    /// <summary>
    /// Each handler ignores events for other runs by reference comparison. Both subscriptions end
    /// with the run's lifetime, so a subscriber hears only its own run, and only while that run
    /// lasts.
    /// </summary>
    public void Subscribe(IUnitTestRun run, System.Action<string> onTestStarted, System.Action onTestEnded)
    {
      myBeforeTestCaseStarted.Advise(run.Lifetime, pair =>
      {
        if (!ReferenceEquals(pair.First, run)) return;
        onTestStarted(pair.Second);
      });

      myAfterTestCaseEnded.Advise(run.Lifetime, r =>
      {
        if (!ReferenceEquals(r, run)) return;
        onTestEnded();
      });
    }

    public void BeforeTestCaseStart(IUnitTestRun run, TestCase testCase)
    {
      myBeforeTestCaseStarted.Fire(Pair.Of(run, testCase.FullyQualifiedName));
    }

    public void AfterTestCaseEnd(IUnitTestRun run, TestCase testCase)
    {
      myAfterTestCaseEnded.Fire(run);
    }
  }
}
