using System;
using System.IO;
using JetBrains.Common.UnitTesting.InProcDataCollector;
using Microsoft.VisualStudio.TestPlatform.ObjectModel;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollection;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollector.InProcDataCollector;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.InProcDataCollector;
using Xunit;

namespace Tests
{
  public class InProcDataCollectorTests
  {
    private static string RunOneTest(InProcDataCollection collector)
    {
      var testCase = new TestCase("A.B.C", new Uri("executor://mstest"), "A.dll");
      var output = new StringWriter();
      var console = Console.Out;
      Console.SetOut(output);
      try
      {
        collector.TestCaseStart(new TestCaseStartArgs(testCase));
        collector.TestCaseEnd(new TestCaseEndArgs(new DataCollectionContext(testCase), TestOutcome.Passed));
      }
      finally
      {
        Console.SetOut(console);
      }
      return output.ToString().Replace(Environment.NewLine, ";");
    }

    [Fact]
    public void CollectorsStartAndStopMeasuringPerTest()
    {
      Assert.Equal("MeasureProfiler.StartMeasure: A.B.C;MeasureProfiler.StartMeasure: ;", RunOneTest(new CoverageInProcDataCollector()));
      Assert.Equal("MeasureProfiler.StartMeasure: ;MeasureProfiler.SaveSnapshot;", RunOneTest(new PerformanceInProcDataCollector()));
    }
  }
}
