/*
 * Picks, for each run of a launch, the first strategy provider in priority order that accepts it,
 * and later hands out that provider's control settings. RegisterLaunch waits until the launch is
 * Running before offering each run to the providers. The first non-null answer is stored and the
 * loop stops. GetSettings then reads the stored lazy settings, falling back to Manual for runs
 * never registered or when reading fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using JetBrains.DataFlow;
using JetBrains.ProjectModel;
using JetBrains.Util;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders
{
  [SolutionComponent]
  public class ControlKindProvider : IControlKindProvider
  {
    private readonly ILogger myLogger;
    private readonly IEnumerable<IStrategyBasedControlKindProvider> myProviders;
    /// <summary>
    /// Keyed by run identity through a reference comparer, so two runs that compare equal still get
    /// separate entries.
    /// </summary>
    private readonly IDictionary<IUnitTestRun, Lazy<ControlKindSettings>> myRegisteredRuns = new ConcurrentDictionary<IUnitTestRun, Lazy<ControlKindSettings>>(ReferenceEqualityComparer<IUnitTestRun>.Default);

    public ControlKindProvider(IEnumerable<IStrategyBasedControlKindProvider> providers, ILogger logger) 
    {
      myLogger = logger;
      // Sorted highest Priority first. Among the providers shown, .NET Core (900) is asked before
      // MSTest (500), and out-of-process (0) is asked last.
      myProviders = providers.OrderByDescending(provider => provider.Priority);
    }

    public ControlKindSettings GetSettings(IUnitTestRun run)
    {
      try
      {
        Lazy<ControlKindSettings> settings;
        if (!myRegisteredRuns.TryGetValue(run, out settings))
          return ControlKindSettings.Manual;

        // Reading Value may run the provider's deferred setup, such as creating a measure
        // controller, which is why it sits inside the try.
        return settings.Value;
      }
      catch (Exception e)
      {
        myLogger.LogException(e);
        run.Launch.Output.Error(e.Message);
        return ControlKindSettings.Manual;
      }
    }

    public void RegisterLaunch(IUnitTestLaunch launch, ControlKindProviderMode mode)
    {
      launch.Status.When(launch.Lifetime, UnitTestLaunchStatus.Running, _ =>
      {
        foreach (var run in launch.Runs)
        {
          foreach (var provider in myProviders)
          {
            var settings = provider.TryRegisterRun(run, mode);
            if (settings == null)
              continue;

            myRegisteredRuns.Add(run.Lifetime, run, settings);
            break;
          }
        }
      });
    }
  }
}
