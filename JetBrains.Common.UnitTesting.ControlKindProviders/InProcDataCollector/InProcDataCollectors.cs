using JetBrains.Profiler.Windows.Api;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollection;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.DataCollector.InProcDataCollector;
using Microsoft.VisualStudio.TestPlatform.ObjectModel.InProcDataCollector;

namespace JetBrains.Common.UnitTesting.InProcDataCollector
{
  /// <summary>
  /// Loaded by the test host from the run settings that DotNetCoreTestControlKindProvider writes;
  /// steers the profiler from inside the test host at each test's start and end.
  /// </summary>
  public abstract class InProcDataCollectorBase : InProcDataCollection
  {
    public void Initialize(IDataCollectionSink dataCollectionSink)
    {
    }

    public void TestSessionStart(TestSessionStartArgs testSessionStartArgs)
    {
    }

    public abstract void TestCaseStart(TestCaseStartArgs testCaseStartArgs);

    public abstract void TestCaseEnd(TestCaseEndArgs testCaseEndArgs);

    public void TestSessionEnd(TestSessionEndArgs testSessionEndArgs)
    {
    }
  }

  /// <summary>
  /// Each test is measured under a group named by its fully qualified name; after it ends,
  /// measuring goes back to the default group.
  /// </summary>
  public class CoverageInProcDataCollector : InProcDataCollectorBase
  {
    public override void TestCaseStart(TestCaseStartArgs testCaseStartArgs)
    {
      MeasureProfiler.StartMeasure(testCaseStartArgs.TestCase.FullyQualifiedName);
    }

    public override void TestCaseEnd(TestCaseEndArgs testCaseEndArgs)
    {
      MeasureProfiler.StartMeasure(null);
    }
  }

  /// <summary>
  /// Measuring starts before each test and a snapshot is saved when it ends.
  /// </summary>
  public class PerformanceInProcDataCollector : InProcDataCollectorBase
  {
    public override void TestCaseStart(TestCaseStartArgs testCaseStartArgs)
    {
      MeasureProfiler.StartMeasure(null);
    }

    public override void TestCaseEnd(TestCaseEndArgs testCaseEndArgs)
    {
      MeasureProfiler.SaveSnapshot();
    }
  }
}
