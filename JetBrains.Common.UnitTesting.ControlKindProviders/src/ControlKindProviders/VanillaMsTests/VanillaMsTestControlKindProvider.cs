/*
 * Registers MSTest-strategy runs for coverage or performance measurement driven by per-test
 * events. Each mode returns a lazy value, and nothing is set up until ControlKindProvider reads
 * it. At that point it creates a MeasureRemoteController tied to the run's lifetime and subscribes
 * it to test start and end through IVanillaMsTestEventsProvider. It then reports ApiExplicit with
 * the controller's connection string.
 */
using System;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.ProjectModel;
using JetBrains.Profiler.Windows.RemoteApi;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution;
using JetBrains.Util;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
  [SolutionComponent]
  public class VanillaMsTestControlKindProvider : IStrategyBasedControlKindProvider
  {
    private readonly IVanillaMsTestEventsProvider myEventsProvider;
    private readonly IGroupIdGeneratorFactory myGroupIdGeneratorFactory;

    public VanillaMsTestControlKindProvider(IVanillaMsTestEventsProvider eventsProvider,
        IGroupIdGeneratorFactory groupIdGeneratorFactory)
    {
      myEventsProvider = eventsProvider;
      myGroupIdGeneratorFactory = groupIdGeneratorFactory;
    }

    public int Priority
    {
      get { return 500; }
    }

    public Lazy<ControlKindSettings> TryRegisterRun(IUnitTestRun run, ControlKindProviderMode mode)
    {
      if (!(run.RunStrategy is MsTestRunStrategyBase))
        return null;

      switch (mode)
      {
        case ControlKindProviderMode.Coverage:
          return TryRegisterRunWithCoverage(run);
        case ControlKindProviderMode.Performance:
          return TryRegisterRunWithPerformance(run);
        default:
          return null;
      }
    }

    /// <summary>
    /// Each test start triggers a measurement, and each test end calls StopContinueSnapshot on the
    /// same controller.
    /// </summary>
    private Lazy<ControlKindSettings> TryRegisterRunWithPerformance(IUnitTestRun run)
    {
      return Lazy.Of(() =>
      {
        var controller = new MeasureRemoteController(run.Lifetime, args => OnLogAlert(args, run), false);
        myEventsProvider.Subscribe(run, fqn => controller.Measure(), controller.StopContinueSnapshot);
        // An empty connection string makes the ControlKindSettings constructor throw;
        // ControlKindProvider.GetSettings catches that and falls back to Manual.
        return new ControlKindSettings(Profiler.Configuration.Options.ControlKind.ApiExplicit, controller.ConnectionString);
      });
    }

    /// <summary>
    /// Without a group id generator the run is declined here, before anything lazy is built, so the
    /// next provider can take it. Each test is measured under a group id generated from its fully
    /// qualified name, and test end switches back to the default group.
    /// </summary>
    private Lazy<ControlKindSettings> TryRegisterRunWithCoverage(IUnitTestRun run)
    {
      var idGenerator = myGroupIdGeneratorFactory.TryCreate(run);
      if (idGenerator == null) return null;
      
      return Lazy.Of(() =>
      {
        var controller = new MeasureRemoteController(run.Lifetime, args => OnLogAlert(args, run), true, idGenerator.DefaultGroupId);
        myEventsProvider.Subscribe(run, fqn => controller.Measure(idGenerator.GenerateGroupId(fqn)), () => controller.Measure(idGenerator.DefaultGroupId));
        return new ControlKindSettings(Profiler.Configuration.Options.ControlKind.ApiExplicit, controller.ConnectionString);
      });
    }

    /// <summary>
    /// Warnings go to the launch output as warnings; every other severity is written as an error.
    /// </summary>
    private void OnLogAlert(AlertArgs args, IUnitTestRun run)
    {
      var output = run.Launch.Output;
      if (args.Severity == AlertSeverity.Warning)
        output.Warn(args.Message);
      else
        output.Error(args.Message);
    }
  }
}
