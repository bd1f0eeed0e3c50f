using System;
using System.IO;
using System.Linq;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.License2;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.BuildScript.Application;
using JetBrains.dotCover.StandaloneRunner;
using JetBrains.dotCover.StandaloneRunner.Backend.Actions;
using JetBrains.dotCover.StandaloneRunner.Backend.Components;
using JetBrains.dotCover.StandaloneRunner.Startup;
using JetBrains.Standalone.TabWell.Shell.Host;
using JetBrains.Util;
using JetBrains.Util.Logging;
using Xunit;

namespace Tests
{
  public class HostTests
  {
    internal static ShellBasedHost StartHost(params string[] args)
    {
      return new ShellBasedHost(typeof(IStandaloneRunnerEntryPointZone), new HostCommandLine(FileSystemUtil.GetCurrentDirectory(), args), new IJetHostMixin[0]);
    }

    private static string Menu(ActionMenuItem item)
    {
      return item.Type.Name + (item.Children.Count == 0 ? "" : "(" + string.Join(" ", item.Children.Select(Menu)) + ")");
    }

    [Fact]
    public void LogFileIsWrittenAtTheLevelGivenAndNotWithoutIt()
    {
      var directory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
      try
      {
        Logger.Configure(null, LoggingLevel.OFF);
        StandaloneRunnerLoggerInitializer.Initialize(new HostCommandLine(FileSystemPath.Parse(directory), new[] {"/LogLevel=VERBOSE"}));
        Assert.False(Logger.GetLogger("Test").IsEnabled(LoggingLevel.ERROR));

        StandaloneRunnerLoggerInitializer.Initialize(new HostCommandLine(FileSystemPath.Parse(directory), new[] {"/LogFile=runner.log", "/LogLevel=WARN"}));
        Logger.GetLogger("Test").Info("not written");
        Logger.GetLogger("Test").LogException(new Exception("written"));
        Assert.DoesNotContain("not written", File.ReadAllText(Path.Combine(directory, "runner.log")));
        Assert.Contains("written", File.ReadAllText(Path.Combine(directory, "runner.log")));

        StandaloneRunnerLoggerInitializer.Initialize(new HostCommandLine(FileSystemPath.Parse(directory), new[] {"--LogFile=default.log"}));
        Assert.Contains("dotCover Standalone Runner started", File.ReadAllText(Path.Combine(directory, "default.log")));
        Assert.False(Logger.GetLogger("Test").IsVersboseEnabled());
      }
      finally
      {
        Logger.Configure(null, LoggingLevel.OFF);
        Directory.Delete(directory, true);
      }
    }

    [Fact]
    public void TheRunnersPolicyRefusesTheLicenseShowsTheDialogAndShutsDown()
    {
      var output = new StringWriter();
      var console = Console.Out;
      Console.SetOut(output);
      ShellBasedHost host;
      try
      {
        host = StartHost();
      }
      finally
      {
        Console.SetOut(console);
      }
      Assert.IsType<StandaloneRunnerLicenseCheckPolicy>(host.GetComponents<ILicenseCheckPolicy>().Single());
      Assert.Contains("not licensed", output.ToString());
      Assert.Equal(ApplicationShutdownRequests.ShutdownErrorStatus.Error, host.Shutdown.Status);
      host.RunMessageLoop();
      Assert.True(host.Lifetime.IsTerminated);
    }

    [Fact]
    public void ComponentsLoadInActiveZonesAndTheMainMenuIsBuiltFromTheGroups()
    {
      var host = StartHost();
      Assert.NotNull(host.GetComponent<StandaloneRunnerInitializer>());
      Assert.NotNull(host.GetComponent<WelcomeScreenManager>());
      Assert.NotNull(host.GetComponent<StandaloneRunnerLicensedEntity>());
      Assert.IsType<StandaloneRunnerWorkspaceToolWindowManager>(host.GetComponent<JetBrains.dotCover.Presentation.SnapshotCore.Services.Interface.IWorkspaceToolWindowManager>());
      Assert.DoesNotContain(typeof(InternalStandaloneActionGroup), host.Catalog.Types);
      var menu = host.GetComponent<ActionManager>().MainMenu;
      Assert.Equal("MainMenuStandaloneActionGroup(FileStandaloneActionGroup(CoverageProviderActionGroup Separator ShowOptionsAction " +
                   "ShowSettingsLayersDialogAction Separator ExitApplicationAction) HelpStandaloneActionGroup(ShowHelpAction Separator " +
                   "ShowEnterLicenseAction ProductPageAction SubmitFeedbackAction Separator ShowLogAction OpenExceptionReporterAction Separator AboutBoxAction))", Menu(menu));
      Assert.Equal(new[] {"&File", "&Help"}, menu.Children.Select(c => c.Text));
      Assert.Equal("E&xit", menu.Children[0].Children.Last().Text);

      var trait = host.GetComponent<IStandaloneApplicationTrait>();
      Assert.Null(trait.CommandLineHelpText);
      Assert.Equal(SingleInstanceStandaloneProductBehaviorFlags.Nothing, trait.SingleInstanceBehavior);
      Assert.Null(host.GetComponent<IApplicationTrait>().MainToolbarActionID);

      var internalHost = StartHost("/Internal");
      Assert.Contains(typeof(InternalStandaloneActionGroup), internalHost.Catalog.Types);
      var mainMenu = internalHost.GetComponent<ActionManager>().MainMenu;
      Assert.Equal(new[] {typeof(FileStandaloneActionGroup), typeof(HelpStandaloneActionGroup), typeof(InternalStandaloneActionGroup)}, mainMenu.Children.Select(c => c.Type));
      Assert.Equal("InternalStandaloneActionGroup(InternalActionGroup)", Menu(mainMenu.Children[2]));
    }

    [Fact]
    public void FileExitRequestsANormalShutdown()
    {
      var host = StartHost();
      host.GetComponent<ActionManager>().ExecuteAction("DotCoverExitApplication");
      Assert.Equal(ApplicationShutdownRequests.ShutdownErrorStatus.Ok, host.Shutdown.Status);
    }
  }
}
