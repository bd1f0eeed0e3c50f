/*
 * Records coverage configurations and opened snapshots in the shared profiler history, converting
 * each configuration to the history manager's raw form first. Configuration events both add the
 * entry and mark it used, while a snapshot opened on its own is only added.
 */
using System;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.dotCover.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.Profiler.History;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerHistory : ICoverageConfigurationsHistory, IOpenedSnapshotsHistory
  {
    private readonly IHistoryManager myHistoryManager;
    private readonly IRawConfigurationConverter myConverter;

    public StandaloneRunnerHistory([NotNull] IHistoryManager historyManager, [NotNull] IRawConfigurationConverter converter)
    {
      if (historyManager == null)
        throw new ArgumentNullException("historyManager");
      if (converter == null)
        throw new ArgumentNullException("converter");
      myHistoryManager = historyManager;
      myConverter = converter;
    }

    public void HandleConfigurationAdded(ICoverageConfiguration configuration)
    {
      // A new configuration is passed as both the old and the new value, each converted
      // separately, so the two entries are equal.
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration), myConverter.Convert(configuration), UpdateConfigurationFlags.Add | UpdateConfigurationFlags.Use);
    }

    public void HandleConfigurationChanged(ICoverageConfiguration configuration, ICoverageConfiguration newConfiguration)
    {
      // The old and new configurations are converted and passed in that order, with the same Add
      // and Use flags as an addition.
      myHistoryManager.UpdateConfiguartion(myConverter.Convert(configuration), myConverter.Convert(newConfiguration), UpdateConfigurationFlags.Add | UpdateConfigurationFlags.Use);
    }

    public void HandleConfigurationSnapshotOpened(ICoverageConfiguration configuration, string snapshot)
    {
      // The snapshot string is parsed into a path and passed together with the converted
      // configuration that produced it.
      myHistoryManager.UpdateSnapshot(null, FileSystemPath.Parse(snapshot), UpdateSnapshotFlags.Add | UpdateSnapshotFlags.Use, myConverter.Convert(configuration));
    }

    public void HandleSnapshotOpened(string snapshot)
    {
      // Without a configuration, the snapshot is added with no Use flag and a null configuration.
      myHistoryManager.UpdateSnapshot(null, FileSystemPath.Parse(snapshot), UpdateSnapshotFlags.Add, null);
    }
  }
}
