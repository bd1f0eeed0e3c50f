/*
 * Acts as the welcome screen's action handler for the standalone dotCover runner.
 * ShowWelcomeScreen opens a "Welcome" document window whose view model gets this object as its
 * executor, so the screen's buttons call back into the methods below. Each of those methods wraps
 * the incoming ProfileConfiguration in a CoverageConfiguration and hands it to one of the injected
 * routines, which start coverage, edit and run, or open a snapshot. All dependencies are required
 * and checked once in the constructor.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.dotCover.Core.Environment.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.Profiler;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.History;
using JetBrains.Profiler.HistoryUI;
using JetBrains.Profiler.HistoryUI.ViewModel;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.DataFlow;
using JetBrains.UI.Application;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class WelcomeScreenManager : IWelcomeScreenActionsExecutor
  {
    private readonly Lifetime myLifetime;
    private readonly IHistoryManager myHistoryManager;
    private readonly IOpenSnapshotRoutine myOpenSnapshotRoutine;
    private readonly ICoverApplicationRoutine myCoverApplicationRoutine;
    private readonly ICoverRoutine myCoverRoutine;
    private readonly IConfiguratorFacade myConfiguratorFacade;
    private readonly ICoverageConfigurationsHistory myCoverageConfigurationsHistory;
    private readonly ITabWellDockingManager myDockingManager;

    public WelcomeScreenManager([NotNull] Lifetime lifetime, [NotNull] IHistoryManager historyManager, 
      [NotNull] IOpenSnapshotRoutine openSnapshotRoutine, [NotNull] ICoverApplicationRoutine coverApplicationRoutine,
      [NotNull] ICoverRoutine coverRoutine, [NotNull] IConfiguratorFacade configuratorFacade,
      [NotNull] ICoverageConfigurationsHistory coverageConfigurationsHistory, [NotNull] ITabWellDockingManager dockingManager)
    {
      // Each dependency is checked here, so a missing one fails when the component is built rather
      // than on the first welcome action.
      if (lifetime == null) throw new ArgumentNullException("lifetime");
      if (historyManager == null) throw new ArgumentNullException("historyManager");
      if (openSnapshotRoutine == null) throw new ArgumentNullException("openSnapshotRoutine");
      if (coverApplicationRoutine == null) throw new ArgumentNullException("coverApplicationRoutine");
      if (coverRoutine == null) throw new ArgumentNullException("coverRoutine");
      if (configuratorFacade == null) throw new ArgumentNullException("configuratorFacade");
      if (coverageConfigurationsHistory == null) throw new ArgumentNullException("coverageConfigurationsHistory");
      if (dockingManager == null) throw new ArgumentNullException("dockingManager");
      myLifetime = lifetime;
      myHistoryManager = historyManager;
      myOpenSnapshotRoutine = openSnapshotRoutine;
      myCoverApplicationRoutine = coverApplicationRoutine;
      myCoverRoutine = coverRoutine;
      myConfiguratorFacade = configuratorFacade;
      myCoverageConfigurationsHistory = coverageConfigurationsHistory;
      myDockingManager = dockingManager;
    }

    public void ShowWelcomeScreen()
    {
      var welcomeData = new WelcomeData(null, "Welcome to dotCover", 
        "Perform coverage analysis, explore snapshots,\nfind new opportunities to improve your application", "Analyze",
        "Recently Analyzed Configurations", System.Windows.TextAlignment.Center);

      // The screen offers only ProfileMode.Cover, and its history list comes from
      // myHistoryManager.
      var welcomeScreenVm = new WelcomeScreenVm(myLifetime, myHistoryManager, this, null,
        welcomeData, new[] {ProfileMode.Cover})
      {
        EmptyScreenBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.White)
      };
      var welcomeScreenControl = new WelcomeScreenControl {DataContext = welcomeScreenVm};

      // Each window gets its own child lifetime, so it is torn down either when it closes or when
      // the component's lifetime ends, and repeated calls create separate windows.
      var lifetimeDefinition = Lifetimes.Define(myLifetime);
      var window = myDockingManager.CreateDocumentWindow(lifetimeDefinition.Lifetime, "Welcome");
      window.Content = new EitherControl(welcomeScreenControl);
      window.Activate();
      // Closing the frame terminates the child lifetime and releases this window's subscriptions
      // without affecting the parent lifetime.
      window.Frame.Closed.Advise(lifetimeDefinition.Lifetime, lifetimeDefinition.Terminate);
    }

    public void LaunchNewProfile(ProfileGroup group)
    {
      // A null group means no preset type was chosen, so the routine is called with no
      // configuration at all.
      if (group == null)
      {
        myCoverApplicationRoutine.CoverApplication(null);
        return;
      }
      
      // The new configuration starts with an empty argument from the group's own factory, so its
      // type is fixed but its fields are blank.
      var newConfiguration = new ProfileConfiguration{Argument = group.ArgumentFactory.CreateEmpty()};
      myCoverApplicationRoutine.CoverApplication(new CoverageConfiguration(newConfiguration));
    }

    public void EditAndLaunchProfile(ProfileConfiguration configuration)
    {
      ICoverageConfiguration oldConfiguration = new CoverageConfiguration(configuration);
      ICoverageConfiguration newConfiguration = myConfiguratorFacade.EditConfiguration(oldConfiguration);
      // A null result from the editor stops here, so nothing is recorded in history and nothing
      // runs.
      if (newConfiguration == null)
      {
        return;
      }

      if (myCoverageConfigurationsHistory != null)
      {
        // History learns of the change from the old wrapper to the edited result before the run
        // starts.
        myCoverageConfigurationsHistory.HandleConfigurationChanged(oldConfiguration, newConfiguration);
      }
      
      myCoverRoutine.RunConfiguration(newConfiguration);
    }

    public void Profile(ProfileConfiguration configuration)
    {
      // Runs the stored configuration as it is, without opening the editor or touching history.
      myCoverRoutine.RunConfiguration(new CoverageConfiguration(configuration));
    }

    public void Open(FileSystemPath path, ProfileConfiguration configuration)
    {
      // With no path, the parameterless overload is used and the configuration argument is
      // ignored.
      if (path == null)
      {
        myOpenSnapshotRoutine.OpenSnapshot();
        return;
      }
      // The configuration is optional, and a null one is passed through as null rather than
      // wrapped.
      ICoverageConfiguration coverageConfiguration = configuration == null ? null : new CoverageConfiguration(configuration);
      myOpenSnapshotRoutine.OpenSnapshot(path.FullPath, false, coverageConfiguration);
    }
  }
}
