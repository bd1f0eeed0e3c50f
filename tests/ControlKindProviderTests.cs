using System;
using System.Linq;
using JetBrains.Common.UnitTesting.ControlKindProviders;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.DotNetCoreTests;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests;
using JetBrains.DataFlow;
using JetBrains.Profiler.Configuration.Options;
using JetBrains.ReSharper.UnitTestFramework.DotNetCore;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using JetBrains.ReSharper.UnitTesting.MSTest.Provider.Execution;
using JetBrains.Util.Logging;
using Xunit;

namespace Tests
{
  public class ControlKindProviderTests : IDisposable
  {
    private class GroupIdGeneratorFactory : IGroupIdGeneratorFactory, IGroupIdGenerator
    {
      public IGroupIdGenerator TryCreate(IUnitTestRun run) { return this; }
      public string GenerateGroupId(string id) { return "Test " + id; }
      public string DefaultGroupId { get { return "Default"; } }
    }

    private class Provider : IStrategyBasedControlKindProvider
    {
      public int Asked;
      public Func<ControlKindSettings> Settings;
      public int Priority { get; set; }

      public Lazy<ControlKindSettings> TryRegisterRun(IUnitTestRun run, ControlKindProviderMode mode)
      {
        Asked++;
        return Settings == null ? null : new Lazy<ControlKindSettings>(Settings);
      }
    }

    private readonly LifetimeDefinition myLifetime = Lifetimes.Define();
    private readonly UnitTestLaunch myLaunch;
    private readonly VanillaMsTestEventsProvider myEvents;

    public ControlKindProviderTests()
    {
      myLaunch = new UnitTestLaunch(myLifetime.Lifetime);
      myEvents = new VanillaMsTestEventsProvider(myLifetime.Lifetime);
    }

    public void Dispose()
    {
      myLifetime.Terminate();
    }

    private ControlKindProvider CreateProvider(IGroupIdGeneratorFactory groupIdGeneratorFactory, params IStrategyBasedControlKindProvider[] extra)
    {
      return new ControlKindProvider(new IStrategyBasedControlKindProvider[]
      {
        new OutOfProcessControlKindProvider(), new DotNetCoreTestControlKindProvider(Logger.GetLogger("Tests")),
        new VanillaMsTestControlKindProvider(myEvents, groupIdGeneratorFactory)
      }.Concat(extra), Logger.GetLogger("Tests"));
    }

    [Fact]
    public void RunsGoToTheHighestPriorityProviderThatTakesThemOnceTheLaunchIsRunning()
    {
      var provider = CreateProvider(new GroupIdGeneratorFactory());
      var outOfProcess = myLaunch.AddRun(new OutOfProcessUnitTestRunStrategy());
      var dotNetCore = myLaunch.AddRun(new DotNetCoreTestRunStrategy());
      var msTest = myLaunch.AddRun(new MsTestRunStrategyBase());
      var nobodys = myLaunch.AddRun(new NoStrategy());
      provider.RegisterLaunch(myLaunch, ControlKindProviderMode.Coverage);
      Assert.Equal(ControlKindSettings.Manual, provider.GetSettings(outOfProcess));

      myLaunch.Status.SetValue(UnitTestLaunchStatus.Running);
      Assert.Equal(ControlKindSettings.ApiFirst, provider.GetSettings(outOfProcess));
      Assert.Equal(ControlKindSettings.ApiFirst, provider.GetSettings(dotNetCore));
      var msTestSettings = provider.GetSettings(msTest);
      Assert.Equal(ControlKind.ApiExplicit, msTestSettings.ControlKind);
      Assert.StartsWith("127.0.0.1:", msTestSettings.RemoteEndPoint);
      Assert.Same(msTestSettings, provider.GetSettings(msTest));
      Assert.Equal(ControlKindSettings.Manual, provider.GetSettings(nobodys));
    }

    private class NoStrategy : IUnitTestRunStrategy
    {
    }

    [Fact]
    public void FirstTakerWinsAndFailingSettingsFallBackToManualWithTheErrorInTheOutput()
    {
      var high = new Provider {Priority = 1000, Settings = () => { throw new InvalidOperationException("no profiler"); }};
      var low = new Provider {Priority = 950, Settings = () => ControlKindSettings.Api};
      var provider = CreateProvider(new GroupIdGeneratorFactory(), low, high);
      var run = myLaunch.AddRun(new DotNetCoreTestRunStrategy());
      provider.RegisterLaunch(myLaunch, ControlKindProviderMode.Performance);
      myLaunch.Status.SetValue(UnitTestLaunchStatus.Running);

      Assert.Equal(ControlKindSettings.Manual, provider.GetSettings(run));
      Assert.Equal(new[] {"Error: no profiler"}, myLaunch.Output.Messages);
      Assert.Equal(0, low.Asked);
    }

    [Fact]
    public void OutOfProcessRunsAreApiFirstInAnyMode()
    {
      var provider = new OutOfProcessControlKindProvider();
      var run = myLaunch.AddRun(new OutOfProcessUnitTestRunStrategy());
      Assert.Equal(ControlKindSettings.ApiFirst, provider.TryRegisterRun(run, ControlKindProviderMode.Coverage).Value);
      Assert.Equal(ControlKindSettings.ApiFirst, provider.TryRegisterRun(run, ControlKindProviderMode.Performance).Value);
      Assert.Null(provider.TryRegisterRun(myLaunch.AddRun(new NoStrategy()), ControlKindProviderMode.Coverage));
    }

    [Fact]
    public void CoverageOfMsTestRunsIsDeclinedWithoutAGroupIdGenerator()
    {
      var msTestProvider = new VanillaMsTestControlKindProvider(myEvents, new NullGroupIdGeneratorFactory());
      var run = myLaunch.AddRun(new MsTestRunStrategyBase());
      Assert.Null(msTestProvider.TryRegisterRun(run, ControlKindProviderMode.Coverage));

      // The out-of-process fallback takes it then.
      var provider = CreateProvider(new NullGroupIdGeneratorFactory());
      provider.RegisterLaunch(myLaunch, ControlKindProviderMode.Coverage);
      myLaunch.Status.SetValue(UnitTestLaunchStatus.Running);
      Assert.Equal(ControlKindSettings.ApiFirst, provider.GetSettings(run));
    }

    [Fact]
    public void MsTestEventsDriveTheController()
    {
      var coverageRun = myLaunch.AddRun(new MsTestRunStrategyBase());
      var performanceRun = myLaunch.AddRun(new MsTestRunStrategyBase());
      var msTestProvider = new VanillaMsTestControlKindProvider(myEvents, new GroupIdGeneratorFactory());
      var coverage = msTestProvider.TryRegisterRun(coverageRun, ControlKindProviderMode.Coverage).Value;
      var performance = msTestProvider.TryRegisterRun(performanceRun, ControlKindProviderMode.Performance).Value;
      Assert.Equal(ControlKind.ApiExplicit, performance.ControlKind);

      var testCase = new Microsoft.VisualStudio.TestPlatform.ObjectModel.TestCase("A.B.C", new Uri("executor://mstest"), "A.dll");
      using (var coverageProcess = new ProfiledProcess(coverage.RemoteEndPoint, 1))
      using (var performanceProcess = new ProfiledProcess(performance.RemoteEndPoint, 2))
      {
        Assert.Equal("start Default", coverageProcess.ReadLine());
        Assert.Equal("accepted", coverageProcess.ReadLine());
        Assert.Equal("accepted", performanceProcess.ReadLine());

        myEvents.BeforeTestCaseStart(coverageRun, testCase);
        myEvents.AfterTestCaseEnd(coverageRun, testCase);
        Assert.Equal("start Test A.B.C", coverageProcess.ReadLine());
        Assert.Equal("start Default", coverageProcess.ReadLine());

        myEvents.BeforeTestCaseStart(performanceRun, testCase);
        myEvents.AfterTestCaseEnd(performanceRun, testCase);
        Assert.Equal("start ", performanceProcess.ReadLine());
        Assert.Equal("stop StopAndContinue", performanceProcess.ReadLine());
      }
    }

    [Fact]
    public void MsTestEventsReachOnlyTheSubscribersOfTheirRun()
    {
      var run = myLaunch.AddRun(new MsTestRunStrategyBase());
      var other = myLaunch.AddRun(new MsTestRunStrategyBase());
      var seen = "";
      myEvents.Subscribe(run, fqn => seen += "start " + fqn + ";", () => seen += "end;");
      var testCase = new Microsoft.VisualStudio.TestPlatform.ObjectModel.TestCase("A.B.C", new Uri("executor://mstest"), "A.dll");

      myEvents.BeforeTestCaseStart(other, testCase);
      myEvents.AfterTestCaseEnd(other, testCase);
      myEvents.BeforeTestCaseStart(run, testCase);
      myEvents.AfterTestCaseEnd(run, testCase);
      Assert.Equal("start A.B.C;end;", seen);
    }
  }
}
