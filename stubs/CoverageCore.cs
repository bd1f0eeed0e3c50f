// Stand-in for the coverage core and the profiler UI: configurations, an in-memory history, the
// routines that open snapshots and run configurations, workspaces and the product's zones. The
// profiler run itself is not rebuilt: the cover routine only logs the configuration it runs.
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Environment.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.History;
using JetBrains.Util;

namespace JetBrains.Profiler
{
  public enum ProfileMode
  {
    Cover,
    Performance
  }
}

namespace JetBrains.Profiler.Configuration
{
  public class ProfileArgument
  {
    public ProfileArgument(string groupName)
    {
      GroupName = groupName;
    }

    public string GroupName { get; private set; }
  }

  public class ProfileConfiguration
  {
    public ProfileArgument Argument { get; set; }
  }
}

namespace JetBrains.Profiler.Factories
{
  public class ProfileArgumentFactory
  {
    private readonly string myGroupName;

    public ProfileArgumentFactory(string groupName)
    {
      myGroupName = groupName;
    }

    public ProfileArgument CreateEmpty()
    {
      return new ProfileArgument(myGroupName);
    }
  }

  /// <summary>A kind of application to profile.</summary>
  public class ProfileGroup
  {
    public ProfileGroup(string name)
    {
      ArgumentFactory = new ProfileArgumentFactory(name);
    }

    public ProfileArgumentFactory ArgumentFactory { get; private set; }
  }
}

namespace JetBrains.Profiler.History
{
  [Flags]
  public enum UpdateConfigurationFlags
  {
    None = 0,
    Add = 1,
    Use = 2
  }

  [Flags]
  public enum UpdateSnapshotFlags
  {
    None = 0,
    Add = 1,
    Use = 2
  }

  public class SnapshotHistoryEntry
  {
    public SnapshotHistoryEntry(FileSystemPath path, ProfileConfiguration configuration)
    {
      Path = path;
      Configuration = configuration;
    }

    public FileSystemPath Path { get; private set; }
    public ProfileConfiguration Configuration { get; private set; }
  }

  public interface IHistoryManager
  {
    void UpdateConfiguartion(ProfileConfiguration oldConfiguration, ProfileConfiguration newConfiguration, UpdateConfigurationFlags flags);
    void UpdateSnapshot(FileSystemPath oldSnapshot, FileSystemPath snapshot, UpdateSnapshotFlags flags, ProfileConfiguration configuration);
  }

  /// <summary>Keeps configurations and snapshots in memory, most recently used first.</summary>
  [ShellComponent]
  public class HistoryManager : IHistoryManager
  {
    public HistoryManager()
    {
      Configurations = new List<ProfileConfiguration>();
      Snapshots = new List<SnapshotHistoryEntry>();
    }

    public List<ProfileConfiguration> Configurations { get; private set; }
    public List<SnapshotHistoryEntry> Snapshots { get; private set; }

    /// <summary>Add adds the new entry in place of the old one; Use moves it first.</summary>
    public void UpdateConfiguartion(ProfileConfiguration oldConfiguration, ProfileConfiguration newConfiguration, UpdateConfigurationFlags flags)
    {
      var index = Configurations.IndexOf(oldConfiguration);
      if (index >= 0)
        Configurations[index] = newConfiguration;
      else if ((flags & UpdateConfigurationFlags.Add) != 0)
        Configurations.Add(newConfiguration);
      if ((flags & UpdateConfigurationFlags.Use) != 0 && Configurations.Remove(newConfiguration))
        Configurations.Insert(0, newConfiguration);
    }

    public void UpdateSnapshot(FileSystemPath oldSnapshot, FileSystemPath snapshot, UpdateSnapshotFlags flags, ProfileConfiguration configuration)
    {
      Snapshots.RemoveAll(entry => entry.Path.FullPath == (oldSnapshot ?? snapshot).FullPath);
      if ((flags & UpdateSnapshotFlags.Add) == 0) return;
      var added = new SnapshotHistoryEntry(snapshot, configuration);
      if ((flags & UpdateSnapshotFlags.Use) != 0)
        Snapshots.Insert(0, added);
      else
        Snapshots.Add(added);
    }
  }
}

namespace JetBrains.Profiler.History.Zones
{
  public interface IHistoryProfilerZone : IZone
  {
  }
}

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface
{
  public interface ICoverageConfiguration
  {
    ProfileConfiguration Configuration { get; }
  }

  public interface IRawConfigurationConverter
  {
    ProfileConfiguration Convert(ICoverageConfiguration configuration);
  }
}

namespace JetBrains.dotCover.Core.ProfilerLauncher.Model
{
  public class CoverageConfiguration : ICoverageConfiguration
  {
    public CoverageConfiguration(ProfileConfiguration configuration)
    {
      Configuration = configuration;
    }

    public ProfileConfiguration Configuration { get; private set; }
  }

  /// <summary>Gives the wrapped configuration.</summary>
  [ShellComponent]
  public class RawConfigurationConverter : IRawConfigurationConverter
  {
    public ProfileConfiguration Convert(ICoverageConfiguration configuration)
    {
      return configuration == null ? null : configuration.Configuration;
    }
  }
}

namespace JetBrains.dotCover.Core.Environment.ProfilerLauncher.Model.Interface
{
  public interface IConfiguratorFacade
  {
    /// <summary>Null when the user cancels.</summary>
    ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration);
  }

  /// <summary>The configuration dialog stand-in: the user accepts the configuration as given.</summary>
  [ShellComponent]
  public class ConfiguratorFacade : IConfiguratorFacade
  {
    public ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration)
    {
      return configuration;
    }
  }
}

namespace JetBrains.dotCover.Presentation.ProfilerLauncher.Actions
{
  public interface ICoverageConfigurationsHistory
  {
    void HandleConfigurationAdded(ICoverageConfiguration configuration);
    void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration);
  }

  public interface ICoverRoutine
  {
    void RunConfiguration(ICoverageConfiguration configuration);
  }

  public interface ICoverApplicationRoutine
  {
    void CoverApplication(ICoverageConfiguration configuration);
  }

  /// <summary>The profiler run stand-in: logs the configuration it runs.</summary>
  [ShellComponent]
  public class CoverRoutine : ICoverRoutine
  {
    private readonly ILogger myLogger;

    public CoverRoutine(ILogger logger)
    {
      myLogger = logger;
    }

    public void RunConfiguration(ICoverageConfiguration configuration)
    {
      var argument = configuration.Configuration.Argument;
      myLogger.Info("Run configuration: " + (argument == null ? "(none)" : argument.GroupName));
    }
  }

  /// <summary>Asks the configurator, then records the added configuration and runs it.</summary>
  [ShellComponent]
  public class CoverApplicationRoutine : ICoverApplicationRoutine
  {
    private readonly IConfiguratorFacade myConfigurator;
    private readonly ICoverageConfigurationsHistory myHistory;
    private readonly ICoverRoutine myCoverRoutine;

    public CoverApplicationRoutine(IConfiguratorFacade configurator, ICoverageConfigurationsHistory history, ICoverRoutine coverRoutine)
    {
      myConfigurator = configurator;
      myHistory = history;
      myCoverRoutine = coverRoutine;
    }

    public void CoverApplication(ICoverageConfiguration configuration)
    {
      var added = myConfigurator.EditConfiguration(configuration);
      if (added == null) return;
      myHistory.HandleConfigurationAdded(added);
      myCoverRoutine.RunConfiguration(added);
    }
  }
}

namespace JetBrains.dotCover.Workspace
{
  public class WorkspaceId
  {
  }

  public interface IWorkspacePresentation
  {
    T GetComponent<T>() where T : class;
  }
}

namespace JetBrains.dotCover.Presentation.SnapshotCore.Presenters.Interface
{
  public interface IWorkspacePresenter
  {
    string PresentableName { get; }
    ISimpleSignal PresentableNameChanged { get; }
    void OnBeforeClosed();
  }
}

namespace JetBrains.dotCover.Presentation.SnapshotCore.Views.Interface
{
  public interface IWorkspaceView
  {
    object Control { get; }
  }
}

namespace JetBrains.dotCover.Presentation.SnapshotCore.Services.Interface
{
  public interface IWorkspaceToolWindowManager
  {
    void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent);
    IProperty<WorkspaceId> ActiveWorkspaceId { get; }
  }

  /// <summary>The core's manager for hosts without windows: it shows nothing.</summary>
  [ShellComponent]
  public class FakeWorkspaceToolWindowManager : IWorkspaceToolWindowManager
  {
    public FakeWorkspaceToolWindowManager(Lifetime lifetime)
    {
      ActiveWorkspaceId = new Property<WorkspaceId>(lifetime, "FakeWorkspaceToolWindowManager.ActiveWorkspaceId");
    }

    public void ShowWorkspaceToolWindow(WorkspaceId workspaceId, Func<Lifetime, IWorkspacePresentation> createContent)
    {
    }

    public IProperty<WorkspaceId> ActiveWorkspaceId { get; private set; }
  }
}

namespace JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface
{
  public interface IOpenedSnapshotsHistory
  {
    void HandleConfigurationSnapshotOpened(ICoverageConfiguration configuration, string snapshot);
    void HandleSnapshotOpened(string snapshot);
  }

  public interface IOpenSnapshotRoutine
  {
    void OpenSnapshot();
    void OpenSnapshot(string path, bool temporary, ICoverageConfiguration configuration = null);
  }

  /// <summary>Tells the history and shows the snapshot's workspace; OpenSnapshot() is the open-file dialog stand-in.</summary>
  [ShellComponent]
  public class OpenSnapshotRoutine : IOpenSnapshotRoutine
  {
    private readonly IOpenedSnapshotsHistory myHistory;
    private readonly IWorkspaceToolWindowManager myWindowManager;
    private readonly ILogger myLogger;

    public OpenSnapshotRoutine(IOpenedSnapshotsHistory history, IWorkspaceToolWindowManager windowManager, ILogger logger)
    {
      myHistory = history;
      myWindowManager = windowManager;
      myLogger = logger;
    }

    public void OpenSnapshot()
    {
      myLogger.Info("Open snapshot: the file dialog was cancelled");
    }

    public void OpenSnapshot(string path, bool temporary, ICoverageConfiguration configuration = null)
    {
      if (configuration == null)
        myHistory.HandleSnapshotOpened(path);
      else
        myHistory.HandleConfigurationSnapshotOpened(configuration, path);
      myWindowManager.ShowWorkspaceToolWindow(new WorkspaceId(), lifetime => new SnapshotPresentation(lifetime, FileSystemPath.Parse(path).Name));
    }

    private class SnapshotPresentation : IWorkspacePresentation, IWorkspacePresenter, IWorkspaceView
    {
      public SnapshotPresentation(Lifetime lifetime, string name)
      {
        PresentableName = name;
        PresentableNameChanged = new SimpleSignal(lifetime, "SnapshotPresentation.PresentableNameChanged");
      }

      public T GetComponent<T>() where T : class
      {
        return this as T;
      }

      public string PresentableName { get; private set; }
      public ISimpleSignal PresentableNameChanged { get; private set; }

      public object Control
      {
        get { return PresentableName; }
      }

      public void OnBeforeClosed()
      {
      }
    }
  }
}

namespace JetBrains.UI.Application
{
  public interface IWelcomeScreenActionsExecutor
  {
    void LaunchNewProfile(Profiler.Factories.ProfileGroup group);
    void EditAndLaunchProfile(ProfileConfiguration configuration);
    void Profile(ProfileConfiguration configuration);
    void Open(FileSystemPath path, ProfileConfiguration configuration);
  }
}

namespace JetBrains.dotCover.Presentation
{
  public interface IDotCoverEnvironmentUIZone : IZone, IRequire<Platform.BrowserManager.Zones.IBrowserManagerZone>
  {
  }
}

namespace JetBrains.Platform.BrowserManager.Zones
{
  /// <summary>The platform's browser manager, which opens product pages.</summary>
  public interface IBrowserManagerZone : IZone
  {
  }
}

namespace JetBrains.dotCover.Presentation.InternalToolkit
{
  public interface IDotCoverInternalToolkitZone : IZone
  {
  }

  public class InternalActionGroup : Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.dotCover.Presentation.Infrastructure.Actions.Interface.Groups
{
  public class CoverageProviderActionGroup : Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.dotCover.Core.Workspaces
{
  public interface IDotCoverExternalWorkspaceZone : IZone
  {
  }
}

namespace JetBrains.dotCover.Core.Environment.ActivityTracking
{
  public interface IDotCoverActivityTrackingImplZone : IZone
  {
  }
}
