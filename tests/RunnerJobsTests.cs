using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using JetBrains.Application.BuildScript.Compile;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.Icons;
using JetBrains.Application.Icons.Settings;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Core.Environment.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Core.ProfilerLauncher.Model;
using JetBrains.dotCover.Core.ProfilerLauncher.Model.Interface;
using JetBrains.dotCover.Presentation.ProfilerLauncher.Actions;
using JetBrains.dotCover.Presentation.SnapshotCore.Actions.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.StandaloneRunner.Backend.Components;
using JetBrains.dotCover.StandaloneRunner.Backend.Options;
using JetBrains.dotCover.StandaloneRunner.BuildScript;
using JetBrains.dotCover.StandaloneRunner.Startup;
using JetBrains.dotCover.Workspace;
using JetBrains.Profiler.Configuration;
using JetBrains.Profiler.Factories;
using JetBrains.Profiler.History;
using JetBrains.Standalone.Shell.Components.Theming;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.UI.Icons;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Xunit;

namespace Tests
{
  /// <summary>The runner's jobs behind the licence check, through the components the host composed.</summary>
  public class RunnerJobsTests : IDisposable
  {
    private readonly ShellBasedHost myHost = HostTests.StartHost();
    private readonly string myDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

    private class Threading : IThreading
    {
      public readonly List<Tuple<string, TimeSpan, Action>> Queued = new List<Tuple<string, TimeSpan, Action>>();

      public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action)
      {
        Queued.Add(Tuple.Create(name, delay, action));
      }
    }

    private class Configurator : IConfiguratorFacade
    {
      public ICoverageConfiguration EditConfiguration(ICoverageConfiguration configuration) { return null; }
    }

    private class Presentation : IWorkspacePresentation, IWorkspacePresenter, IWorkspaceView
    {
      public readonly List<string> Events = new List<string>();
      public Presentation(Lifetime lifetime) { PresentableNameChanged = new SimpleSignal(lifetime, "Test"); lifetime.AddAction(() => Events.Add("ended")); }
      public T GetComponent<T>() where T : class { return this as T; }
      public string PresentableName { get; set; }
      public ISimpleSignal PresentableNameChanged { get; private set; }
      public object Control { get { return "view"; } }
      public void OnBeforeClosed() { Events.Add("closing"); }
    }

    public RunnerJobsTests()
    {
      Logger.Configure(Path.Combine(myDirectory, "test.log"), LoggingLevel.INFO);
    }

    public void Dispose()
    {
      Logger.Configure(null, LoggingLevel.OFF);
      Directory.Delete(myDirectory, true);
    }

    private string Log()
    {
      var file = Path.Combine(myDirectory, "test.log");
      return File.Exists(file) ? File.ReadAllText(file) : "";
    }

    private T Get<T>() where T : class
    {
      return myHost.GetComponent<T>();
    }

    private Tuple<string, TimeSpan, Action> StartWith(params string[] args)
    {
      var threading = new Threading();
      new StandaloneRunnerInitializer(myHost.Lifetime, new HostCommandLine(FileSystemPath.Parse(myDirectory), args),
        Get<IOpenSnapshotRoutine>(), Get<WelcomeScreenManager>(), threading);
      return threading.Queued.Single();
    }

    [Fact]
    public void AnExistingSnapshotOpensAfterTheDelayOtherwiseTheWelcomeScreenShows()
    {
      var snapshot = Path.Combine(myDirectory, "first.dcvr");
      File.WriteAllText(snapshot, "");
      var queued = StartWith(snapshot, "ignored.dcvr");
      Assert.Equal("OpenSnapshot", queued.Item1);
      Assert.Equal(TimeSpan.FromSeconds(0.3), queued.Item2);
      queued.Item3();
      Assert.Equal("first.dcvr", Get<TabWellDockingManager>().ActiveWindow.Value.Title);
      Assert.Equal(snapshot, Get<HistoryManager>().Snapshots.Single().Path.FullPath);

      foreach (var args in new[] {new string[0], new[] {Path.Combine(myDirectory, "missing.dcvr")}, new[] {"bad\0path"}})
      {
        queued = StartWith(args);
        Assert.Equal("ShowWelcomeScreen", queued.Item1);
        Assert.Equal(TimeSpan.FromSeconds(0.3), queued.Item2);
        Assert.Equal("ShowWelcomeScreen", queued.Item3.Method.Name);
      }
    }

    [Fact]
    public void WelcomeActionsRunEditAndOpen()
    {
      var manager = Get<WelcomeScreenManager>();
      var history = Get<HistoryManager>();
      manager.LaunchNewProfile(new ProfileGroup("Console"));
      var added = history.Configurations.Single();
      Assert.Equal("Console", added.Argument.GroupName);
      manager.LaunchNewProfile(null);
      Assert.Single(history.Configurations);

      var other = new ProfileConfiguration {Argument = new ProfileArgument("Service")};
      manager.EditAndLaunchProfile(other);
      Assert.Same(other, history.Configurations[0]);
      manager.Profile(added);
      Assert.Equal(new[] {"Console", "Service", "Console"}, Log().Split('\n').Where(l => l.Contains("Run configuration: ")).Select(l => l.Substring(l.IndexOf(": ", l.IndexOf("Run")) + 2).Trim()));

      manager.Open(null, null);
      Assert.Contains("file dialog", Log());
      manager.Open(FileSystemPath.Parse(Path.Combine(myDirectory, "a.dcvr")), null);
      manager.Open(FileSystemPath.Parse(Path.Combine(myDirectory, "b.dcvr")), added);
      Assert.Equal(new[] {"b.dcvr", "a.dcvr"}, history.Snapshots.Select(s => s.Path.Name));
      Assert.Same(added, history.Snapshots[0].Configuration);
      Assert.Equal(new[] {"a.dcvr", "b.dcvr"}, Get<TabWellDockingManager>().Windows.Select(w => w.Title));
    }

    [Fact]
    public void ACancelledEditRecordsAndRunsNothing()
    {
      var manager = new WelcomeScreenManager(myHost.Lifetime, Get<IHistoryManager>(), Get<IOpenSnapshotRoutine>(), Get<ICoverApplicationRoutine>(),
        Get<ICoverRoutine>(), new Configurator(), Get<ICoverageConfigurationsHistory>(), Get<ITabWellDockingManager>());
      manager.EditAndLaunchProfile(new ProfileConfiguration());
      Assert.Empty(Get<HistoryManager>().Configurations);
      Assert.DoesNotContain("Run configuration", Log());
    }

    [Fact]
    public void HistoryRecordsConfigurationsAndSnapshots()
    {
      var history = Get<StandaloneRunnerHistory>();
      var manager = Get<HistoryManager>();
      var first = new ProfileConfiguration();
      var second = new ProfileConfiguration();
      var changed = new ProfileConfiguration();
      history.HandleConfigurationAdded(new CoverageConfiguration(first));
      history.HandleConfigurationAdded(new CoverageConfiguration(second));
      history.HandleConfigurationChanged(new CoverageConfiguration(first), new CoverageConfiguration(changed));
      Assert.Equal(new[] {changed, second}, manager.Configurations);

      history.HandleSnapshotOpened("/tmp/alone.dcvr");
      history.HandleConfigurationSnapshotOpened(new CoverageConfiguration(second), "/tmp/linked.dcvr");
      history.HandleSnapshotOpened("/tmp/later.dcvr");
      Assert.Equal(new[] {"linked.dcvr", "alone.dcvr", "later.dcvr"}, manager.Snapshots.Select(s => s.Path.Name));
      Assert.Equal(new[] {second, null, null}, manager.Snapshots.Select(s => s.Configuration));
    }

    [Fact]
    public void WorkspacesOpenAsTabsThatFollowTheirPresenter()
    {
      var manager = Get<StandaloneRunnerWorkspaceToolWindowManager>();
      var docking = Get<TabWellDockingManager>();
      var id = new WorkspaceId();
      Presentation presentation = null;
      manager.ShowWorkspaceToolWindow(id, lifetime => presentation = new Presentation(lifetime) {PresentableName = "first"});
      var window = docking.ActiveWindow.Value;
      Assert.Equal("first", window.Title);
      Assert.Same(id, manager.ActiveWorkspaceId.Value);

      presentation.PresentableName = "renamed";
      presentation.PresentableNameChanged.Fire();
      Assert.Equal("renamed", window.Title);

      docking.CreateDocumentWindow(myHost.Lifetime, "other").Activate();
      Assert.Null(manager.ActiveWorkspaceId.Value);
      window.Activate();
      Assert.Same(id, manager.ActiveWorkspaceId.Value);

      window.Frame.Close();
      Assert.Equal(new[] {"closing", "ended"}, presentation.Events);
      Assert.DoesNotContain(window, docking.Windows);
    }

    [Fact]
    public void OnlyTheRunnersOptionPagesAreListedAndTheIconsThemePreviewFollowsTheSetting()
    {
      var pages = Get<DotCoverOptionPagesList>().PageTypes.Select(t => (OptionsPageAttribute) t.GetCustomAttributes(typeof(OptionsPageAttribute), false).Single())
        .Select(a => a.Id + "<" + a.ParentId + ":" + a.Sequence + ":" + a.NestingType).OrderBy(s => s);
      Assert.Equal(new[]
      {
        "SharedGeneralOptionsPage<StandaloneGeneral:0:BaseSubPage", "StandaloneEnvironment<:0:Normal", "StandaloneFeedback<StandaloneEnvironment:1:Normal",
        "StandaloneGeneral<StandaloneEnvironment:0:Normal", "StandaloneIconsTheme<StandaloneGeneral:1:AutomationChild", "StandaloneWebProxySettings<StandaloneEnvironment:0:Normal"
      }, pages);

      var page = new DotCoverIconsThemeOptionsPage(myHost.Lifetime, new OptionsSettingsSmartContext(new SettingsStore()), new IIconsForIconThemeSelectionSample[0],
        myHost, new ThemedIconManager.IconIdOwnersMap(), null, Logger.GetLogger("Test"));
      var combo = (ComboOption<IconThemeSelection>) page.Options[0];
      Assert.Equal(new[] {"Automatic selection", "Color", "Gray", "Dark Gray"}, combo.Points.Select(p => p.Text));
      var preview = ((ThemedIconsPreviewAutomation) page.Options[1]).Theme;
      Assert.Null(preview.Value);
      combo.Property.SetValue(IconThemeSelection.GrayDark);
      Assert.Equal(GenericIconThemeAspect.GrayDark, preview.Value.Aspect);
      combo.Property.SetValue(IconThemeSelection.Automatic);
      Assert.Null(preview.Value);
    }

    [Fact]
    public void ThemingTakesSystemColorsAndTheUpdatesPageIsDisabled()
    {
      var theme = new ColorTheme();
      Get<StandaloneRunnerTheming>().FillColorTheme(theme);
      Assert.Equal(SystemColors.Control, theme.GetGDIColor(ThemeColor.ActiProDockSiteBackground));
      Assert.Equal(SystemColors.Control, theme.GetGDIColor(ThemeColor.StatusBarBackground));
      Assert.Equal(SystemColors.ControlText, theme.GetGDIColor(ThemeColor.StatusBarForeground));
      Assert.False(Get<StandaloneRunnerUpdatesPageComponent>().IsEnabled.Value);
    }

    [Fact]
    public void PackagingGivesOneComponentOnlyWhenTheSubplatformIsOnSources()
    {
      var component = StandalonePackageSpecification.GetArtifacts(new AllAssembliesOnSources(new[] {StandalonePackageSpecification.SubplatformName})).Single();
      Assert.Equal(@"dotCover\Standalone", component.Name.Path.ToString());
      Assert.Equal("dotCover", component.Metadata.ProductInfo.ProductTechnicalName);
      Assert.Equal(StandalonePackageSpecification.Icon, component.Metadata.ProductInfo.Icon);
      Assert.Equal("dotCover", component.Metadata.Spec.HostName);
      Assert.Empty(component.Metadata.ZoningSpec.Activates);
      Assert.Empty(StandalonePackageSpecification.GetArtifacts(new AllAssembliesOnSources(new JetBrains.Util.Dotnet.TargetFrameworkIds.SubplatformName[0])));
    }

    [Fact]
    public void TheLicensedEntityTakesItsGuidFromTheRunnersPackage()
    {
      var entity = Get<StandaloneRunnerLicensedEntity>();
      Guid guid;
      Assert.True(Guid.TryParse(entity.ProductGuid, out guid));
      Assert.Equal(JetBrains.Application.License2.EvaluationUsageMode.None, entity.Mode);
      Assert.Single(entity.Signatures);
      Assert.NotNull(Get<StandaloneRunnerHostProductInfo>());

      var withoutPackage = new StandaloneRunnerLicensedEntity(new ApplicationPackages(new ApplicationPackage[0]), Logger.GetLogger("Test"));
      Assert.Null(withoutPackage.ProductGuid);
      Assert.Contains("No package holds the assembly JetBrains.dotCover.StandaloneRunner", Log());
    }
  }
}
