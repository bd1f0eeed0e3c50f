using System;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.DotNetCoreTests;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests;
using JetBrains.DataFlow;
using JetBrains.ReSharper.UnitTestFramework.DotNetCore;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution;
using JetBrains.Util.Logging;
using Microsoft.VisualStudio.TestPlatform.ObjectModel;

namespace Example
{
  /// <summary>
  /// Plays the unit-test runner: registers a coverage launch with three runs and shows what the
  /// providers decide for each.
  /// </summary>
  internal static class Program
  {
    private class GroupIdGeneratorFactory : IGroupIdGeneratorFactory, IGroupIdGenerator
    {
      public IGroupIdGenerator TryCreate(IUnitTestRun run)
      {
        return this;
      }

      public string GenerateGroupId(string id)
      {
        return "Test: " + id;
      }

      public string DefaultGroupId
      {
        get { return "Default"; }
      }
    }

    public static void Main()
    {
      var logger = Logger.GetLogger("Example");
      var lifetimeDefinition = Lifetimes.Define();
      var eventsProvider = new VanillaMsTestEventsProvider(lifetimeDefinition.Lifetime);
      var dotNetCoreProvider = new DotNetCoreTestControlKindProvider(logger);
      var provider = new ControlKindProvider(new IStrategyBasedControlKindProvider[]
      {
        new OutOfProcessControlKindProvider(), dotNetCoreProvider,
        new VanillaMsTestControlKindProvider(eventsProvider, new GroupIdGeneratorFactory())
      }, logger);

      var launch = new UnitTestLaunch(lifetimeDefinition.Lifetime);
      var outOfProcessRun = launch.AddRun(new OutOfProcessUnitTestRunStrategy());
      var dotNetCoreRun = launch.AddRun(new DotNetCoreTestRunStrategy());
      var msTestRun = launch.AddRun(new MsTestRunStrategyBase());
      provider.RegisterLaunch(launch, ControlKindProviderMode.Coverage);
      launch.Status.SetValue(UnitTestLaunchStatus.Running);

      foreach (var run in launch.Runs)
      {
        var settings = provider.GetSettings(run);
        Console.WriteLine("{0}: {1} {2}", run.RunStrategy.GetType().Name, settings.ControlKind, settings.RemoteEndPoint);
      }

      Console.WriteLine("Run settings from blank: " + dotNetCoreProvider.ProcessRunSettings(dotNetCoreRun, ""));
      Console.WriteLine("Run settings from given: " + dotNetCoreProvider.ProcessRunSettings(dotNetCoreRun,
        "<RunSettings><RunConfiguration><DisableParallelization>False</DisableParallelization></RunConfiguration></RunSettings>"));
      Console.WriteLine("Out-of-process run settings pass unchanged: " + dotNetCoreProvider.ProcessRunSettings(outOfProcessRun, "<RunSettings />"));

      var testCase = new TestCase("Tests.Calculator.Adds", new Uri("executor://mstest"), "Tests.dll");
      eventsProvider.BeforeTestCaseStart(msTestRun, testCase);
      eventsProvider.AfterTestCaseEnd(msTestRun, testCase);
      Console.WriteLine("MSTest test started and ended: " + testCase.FullyQualifiedName);
      Console.WriteLine(string.Join(Environment.NewLine, launch.Output.Messages));

      lifetimeDefinition.Terminate();
    }
  }
}
