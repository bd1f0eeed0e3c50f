/*
 * Acts as the last resort for runs with an out-of-process strategy. With Priority 0 it is asked
 * after the .NET Core and MSTest providers, accepts any mode, and returns fixed ApiFirst settings.
 */
using System;
using JetBrains.ProjectModel;
using JetBrains.ReSharper.UnitTestFramework.Launch;
using JetBrains.ReSharper.UnitTestFramework.Strategy;
using JetBrains.Util;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders
{
  [SolutionComponent]
  public class OutOfProcessControlKindProvider : IStrategyBasedControlKindProvider
  {
    public int Priority
    {
      get { return 0; }
    }

    public Lazy<ControlKindSettings> TryRegisterRun(IUnitTestRun run, ControlKindProviderMode mode)
    {
      if (!(run.RunStrategy is IOutOfProcessUnitTestRunStrategy))
        return null;

      return Lazy.Of(ControlKindSettings.ApiFirst);
    }
  }
}
