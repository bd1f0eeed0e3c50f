using System.Xml;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders;
using JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.DotNetCoreTests;
using JetBrains.DataFlow;
using JetBrains.ReSharper.UnitTestFramework.DotNetCore;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using JetBrains.Util.Logging;
using Xunit;

namespace Tests
{
  public class DotNetCoreTestControlKindProviderTests
  {
    private readonly DotNetCoreTestControlKindProvider myProvider = new DotNetCoreTestControlKindProvider(Logger.GetLogger("Tests"));
    private readonly UnitTestLaunch myLaunch = new UnitTestLaunch(Lifetimes.Define().Lifetime);

    [Fact]
    public void RegisteredRunsGetTheCollectorAndNoParallelization()
    {
      var run = myLaunch.AddRun(new DotNetCoreTestRunStrategy());
      Assert.NotNull(myProvider.TryRegisterRun(run, ControlKindProviderMode.Performance));

      var document = new XmlDocument();
      document.LoadXml(myProvider.ProcessRunSettings(run,
        "<RunSettings><RunConfiguration><DisableParallelization>False</DisableParallelization></RunConfiguration></RunSettings>"));
      var collector = (XmlElement) document.SelectSingleNode("RunSettings/InProcDataCollectionRunSettings/InProcDataCollectors/InProcDataCollector");
      Assert.StartsWith("JetBrains.Common.UnitTesting.InProcDataCollector.PerformanceInProcDataCollector, JetBrains.Common.UnitTesting.InProcDataCollector, Version=",
        collector.GetAttribute("assemblyQualifiedName"));
      Assert.EndsWith("JetBrains.Common.UnitTesting.InProcDataCollector.dll", collector.GetAttribute("codebase"));
      Assert.NotNull(collector.SelectSingleNode("Configuration"));
      Assert.Equal(1, document.SelectNodes("RunSettings/RunConfiguration/DisableParallelization").Count);
      Assert.Equal("True", document.SelectSingleNode("RunSettings/RunConfiguration/DisableParallelization").InnerText);
    }

    [Fact]
    public void BlankSettingsGrowTheWholeTreeAndUnregisteredRunsPassUnchanged()
    {
      var run = myLaunch.AddRun(new DotNetCoreTestRunStrategy());
      Assert.NotNull(myProvider.TryRegisterRun(run, ControlKindProviderMode.Coverage));
      var document = new XmlDocument();
      document.LoadXml(myProvider.ProcessRunSettings(run, " "));
      Assert.Contains("CoverageInProcDataCollector", ((XmlElement) document.SelectSingleNode("RunSettings/InProcDataCollectionRunSettings/InProcDataCollectors/InProcDataCollector")).GetAttribute("assemblyQualifiedName"));
      Assert.Equal("True", document.SelectSingleNode("RunSettings/RunConfiguration/DisableParallelization").InnerText);

      var other = myLaunch.AddRun(new DotNetCoreTestRunStrategy());
      Assert.Equal("<RunSettings />", myProvider.ProcessRunSettings(other, "<RunSettings />"));
      Assert.Null(myProvider.TryRegisterRun(myLaunch.AddRun(new OutOfProcessUnitTestRunStrategy()), ControlKindProviderMode.Coverage));
    }
  }
}
