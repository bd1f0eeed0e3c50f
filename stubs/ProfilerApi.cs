// Stand-in for the profiler's in-process API, which a profiled process calls to steer its own
// measuring. The profiler core is not rebuilt: each call is only logged, on the console.
using System;

namespace JetBrains.Profiler.Windows.Api
{
  public static class MeasureProfiler
  {
    public static void StartMeasure(string groupName)
    {
      Console.WriteLine("MeasureProfiler.StartMeasure: {0}", groupName);
    }

    public static void SaveSnapshot()
    {
      Console.WriteLine("MeasureProfiler.SaveSnapshot");
    }
  }
}
