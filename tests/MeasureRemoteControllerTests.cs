using System.Diagnostics;
using JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure;
using JetBrains.DataFlow;
using JetBrains.Profiler.Windows.RemoteApi;
using Xunit;

namespace Tests
{
  public class MeasureRemoteControllerTests
  {
    private readonly LifetimeDefinition myLifetime = Lifetimes.Define();

    private class AcceptParameters : IMeasureAcceptParameters
    {
      public string StartGroup;
      public RemoteConnectionInfo ConnectionInfo { get { return new RemoteConnectionInfo(); } }
      public void SetStartImmediately(string groupName) { StartGroup = groupName; }
    }

    [Fact]
    public void ReadyProcessesFollowCommandsAndGetAFinalSaveWhenTheLifetimeEnds()
    {
      var controller = new MeasureRemoteController(myLifetime.Lifetime);
      using (var process = new ProfiledProcess(controller.ConnectionString, 1))
      {
        Assert.Equal("accepted", process.ReadLine());
        controller.Measure("group");
        controller.StopDropSnapshot();
        controller.StopContinueSnapshot();
        controller.StopSaveSnapshot();
        myLifetime.Terminate();
        Assert.Equal("start group", process.ReadLine());
        Assert.Equal("stop StopAndUnload", process.ReadLine());
        Assert.Equal("stop StopAndContinue", process.ReadLine());
        Assert.Equal("stop StopAndSave", process.ReadLine());
        Assert.Equal("stop StopAndSave", process.ReadLine());
        Assert.Null(process.ReadLine());
      }

      // After termination new processes are refused and commands are ignored.
      var parameters = new AcceptParameters();
      controller.Measure("again");
      Assert.False(controller.Accept(parameters));
      Assert.Null(parameters.StartGroup);
    }

    [Fact]
    public void ProcessesJoiningDuringMeasurementStartAtOnceWithTheCurrentGroup()
    {
      var controller = new MeasureRemoteController(myLifetime.Lifetime, null, true, "default");
      using (var process = new ProfiledProcess(controller.ConnectionString, 1))
      {
        Assert.Equal("start default", process.ReadLine());
        Assert.Equal("accepted", process.ReadLine());
      }
      controller.Measure("test");
      var parameters = new AcceptParameters();
      Assert.True(controller.Accept(parameters));
      Assert.Equal("test", parameters.StartGroup);
      myLifetime.Terminate();
    }

    [Fact]
    public void KillAllKillsReadyAndJoiningProcessesAndIsFinal()
    {
      var controller = new MeasureRemoteController(myLifetime.Lifetime);
      var ready = Process.Start("sleep", "30");
      var joining = Process.Start("sleep", "30");
      using (var readyProcess = new ProfiledProcess(controller.ConnectionString, ready.Id))
      {
        Assert.Equal("accepted", readyProcess.ReadLine());
        controller.KillAll();
        Assert.True(ready.WaitForExit(5000));

        controller.Measure("ignored");
        using (var joiningProcess = new ProfiledProcess(controller.ConnectionString, joining.Id))
          Assert.Equal("accepted", joiningProcess.ReadLine());
        Assert.True(joining.WaitForExit(5000));
        myLifetime.Terminate();
        Assert.Null(readyProcess.ReadLine());
      }
    }
  }
}
