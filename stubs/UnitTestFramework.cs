// Stand-in for the unit-test runner that loads part 2: its run, launch and strategy types, plain,
// so that a host (the example, the tests) can hand runs to the providers as the runner does.
using System.Collections.Generic;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DataFlow;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using Microsoft.VisualStudio.TestPlatform.ObjectModel;

namespace JetBrains.ReSharper.UnitTestFramework
{
  public interface IUnitTestingZone : IZone
  {
  }
}

namespace JetBrains.ReSharper.Resources.Shell
{
  public interface PsiFeaturesImplZone : IZone
  {
  }
}

namespace JetBrains.ReSharper.UnitTestFramework.Launch
{
  public enum UnitTestLaunchStatus
  {
    Building,
    Running,
    Finished
  }

  public interface IUnitTestRun
  {
    Lifetime Lifetime { get; }
    IUnitTestLaunch Launch { get; }
    IUnitTestRunStrategy RunStrategy { get; }
  }

  public interface IUnitTestLaunch
  {
    IProperty<UnitTestLaunchStatus> Status { get; }
    Lifetime Lifetime { get; }
    IEnumerable<IUnitTestRun> Runs { get; }
    UnitTestLaunchOutput Output { get; }
  }

  /// <summary>The launch's output window: keeps each message with its kind.</summary>
  public class UnitTestLaunchOutput
  {
    public readonly List<string> Messages = new List<string>();

    public void Warn(string message)
    {
      Messages.Add("Warning: " + message);
    }

    public void Error(string message)
    {
      Messages.Add("Error: " + message);
    }
  }

  public class UnitTestLaunch : IUnitTestLaunch
  {
    private readonly List<IUnitTestRun> myRuns = new List<IUnitTestRun>();

    public UnitTestLaunch(Lifetime lifetime)
    {
      Lifetime = lifetime;
      Status = new Property<UnitTestLaunchStatus>(lifetime, "UnitTestLaunch.Status", UnitTestLaunchStatus.Building);
      Output = new UnitTestLaunchOutput();
    }

    public IProperty<UnitTestLaunchStatus> Status { get; private set; }
    public Lifetime Lifetime { get; private set; }
    public UnitTestLaunchOutput Output { get; private set; }

    public IEnumerable<IUnitTestRun> Runs
    {
      get { return myRuns; }
    }

    /// <summary>Adds a run of this launch with its own lifetime nested in the launch's.</summary>
    public IUnitTestRun AddRun(IUnitTestRunStrategy strategy)
    {
      var run = new UnitTestRun(Lifetimes.Define(Lifetime).Lifetime, this, strategy);
      myRuns.Add(run);
      return run;
    }

    private class UnitTestRun : IUnitTestRun
    {
      public UnitTestRun(Lifetime lifetime, IUnitTestLaunch launch, IUnitTestRunStrategy strategy)
      {
        Lifetime = lifetime;
        Launch = launch;
        RunStrategy = strategy;
      }

      public Lifetime Lifetime { get; private set; }
      public IUnitTestLaunch Launch { get; private set; }
      public IUnitTestRunStrategy RunStrategy { get; private set; }
    }
  }
}

namespace JetBrains.ReSharper.UnitTestFramework.Strategy
{
  public interface IUnitTestRunStrategy
  {
  }

  public interface IOutOfProcessUnitTestRunStrategy : IUnitTestRunStrategy
  {
  }

  public class OutOfProcessUnitTestRunStrategy : IOutOfProcessUnitTestRunStrategy
  {
  }
}

namespace JetBrains.ReSharper.UnitTestFramework.DotNetCore
{
  public interface IDotNetCoreTestRunStrategy : IOutOfProcessUnitTestRunStrategy
  {
  }

  public class DotNetCoreTestRunStrategy : IDotNetCoreTestRunStrategy
  {
  }
}

namespace JetBrains.ReSharper.UnitTestFramework.DotNetCore.DotNetVsTest
{
  /// <summary>The runner passes each run's settings through every post-processor before the test host starts.</summary>
  public interface IRunSettingsPostProcessor
  {
    string ProcessRunSettings(Launch.IUnitTestRun run, string runSettings);
  }
}

namespace JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution
{
  public class MsTestRunStrategyBase : IOutOfProcessUnitTestRunStrategy
  {
  }
}

namespace JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution.Wcf
{
  /// <summary>The MSTest runner tells each test's start and end to the one sink left after hiding.</summary>
  public interface IMsTestEventsSink
  {
    void BeforeTestCaseStart(UnitTestFramework.Launch.IUnitTestRun run, TestCase testCase);
    void AfterTestCaseEnd(UnitTestFramework.Launch.IUnitTestRun run, TestCase testCase);
  }

  public class DoNothingMsTestEventsSink : IMsTestEventsSink
  {
    public void BeforeTestCaseStart(UnitTestFramework.Launch.IUnitTestRun run, TestCase testCase)
    {
    }

    public void AfterTestCaseEnd(UnitTestFramework.Launch.IUnitTestRun run, TestCase testCase)
    {
    }
  }
}

namespace JetBrains.Profiler.Configuration.Options
{
  public enum ControlKind
  {
    Manual,
    Api,
    ApiFirst,
    ApiExplicit
  }
}
