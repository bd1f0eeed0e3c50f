// Stand-in for the profiler's remote API over TCP. The profiled process (the profiler core) is not
// rebuilt: any peer that connects and sends "<process id> <command line>" plays it. It is told
// "accepted" (after "start <group>" when it is to start at once) or "declined", then gets
// "start <group>" and "stop <mode>" lines as its profile is commanded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace JetBrains.Profiler.Windows.RemoteApi
{
  public enum RemoteProfileMode
  {
    Tcp
  }

  public enum CoreRemoteProfileState
  {
    Initializing,
    Ready,
    Unsupported,
    Terminating
  }

  public enum MeasureStopMode
  {
    StopAndSave,
    StopAndUnload,
    StopAndContinue
  }

  public enum AlertSeverity
  {
    Warning,
    Error
  }

  public class AlertArgs
  {
    public AlertArgs(Exception exception)
    {
      Severity = AlertSeverity.Error;
      Message = exception.Message;
    }

    public AlertSeverity Severity { get; private set; }
    public string Message { get; private set; }
  }

  public class RuntimeVersionInfo
  {
    public string Interface { get; internal set; }
    public string Type { get; internal set; }
    public string Version { get; internal set; }
  }

  /// <summary>What a connecting process told about itself; fields it did not send stay empty.</summary>
  public class RemoteConnectionInfo
  {
    public RemoteConnectionInfo()
    {
      RuntimeVersion = new RuntimeVersionInfo();
    }

    public uint ProcessId { get; internal set; }
    public string CommandLine { get; internal set; }
    public string Architecture { get; internal set; }
    public Guid CoreGuid { get; internal set; }
    public bool IsFirstProcess { get; internal set; }
    public string ProfileInfo { get; internal set; }
    public RuntimeVersionInfo RuntimeVersion { get; private set; }
  }

  public interface IAcceptParameters
  {
    RemoteConnectionInfo ConnectionInfo { get; }
  }

  public interface IMeasureAcceptParameters : IAcceptParameters
  {
    void SetStartImmediately(string groupName);
  }

  public interface ICoreRemoteProfile
  {
    RemoteConnectionInfo ConnectionInfo { get; }
  }

  public interface IMeasureCoreRemoteProfile : ICoreRemoteProfile
  {
    void Start(string groupName);
    void Stop(MeasureStopMode mode);
  }

  public interface IRemoteProfileCallbacks
  {
    bool Accept(IAcceptParameters parameters);
    void StateChanged(CoreRemoteProfileState state, ICoreRemoteProfile profile);
    void Alert(AlertArgs alertArgs, ICoreRemoteProfile affectedCoreProfile);
  }

  public interface IRemoteProfile
  {
    EndPoint EndPoint { get; }
    void Close();
  }

  public static class RemoteProfileFactory
  {
    /// <summary>Listens on 127.0.0.1 at a free port until closed.</summary>
    public static IRemoteProfile Create(RemoteProfileMode mode, IRemoteProfileCallbacks callbacks)
    {
      return new TcpRemoteProfile(callbacks);
    }

    private class TcpRemoteProfile : IRemoteProfile
    {
      private readonly IRemoteProfileCallbacks myCallbacks;
      private readonly TcpListener myListener = new TcpListener(IPAddress.Loopback, 0);
      private readonly List<TcpClient> myClients = new List<TcpClient>();
      private volatile bool myClosed;

      public TcpRemoteProfile(IRemoteProfileCallbacks callbacks)
      {
        myCallbacks = callbacks;
        myListener.Start();
        new Thread(AcceptLoop) {IsBackground = true, Name = "RemoteProfile.Accept"}.Start();
      }

      public EndPoint EndPoint
      {
        get { return myListener.LocalEndpoint; }
      }

      public void Close()
      {
        myClosed = true;
        myListener.Stop();
        lock (myClients)
          foreach (var client in myClients)
            client.Close();
      }

      private void AcceptLoop()
      {
        try
        {
          while (true)
          {
            var client = myListener.AcceptTcpClient();
            lock (myClients) myClients.Add(client);
            new Thread(() => Serve(client)) {IsBackground = true, Name = "RemoteProfile.Connection"}.Start();
          }
        }
        catch (SocketException)
        {
          // The listener was stopped.
        }
        catch (ObjectDisposedException)
        {
        }
      }

      private void Serve(TcpClient client)
      {
        Profile profile = null;
        try
        {
          var stream = client.GetStream();
          var reader = new StreamReader(stream);
          var hello = reader.ReadLine() ?? "";
          var space = hello.IndexOf(' ');
          var info = new RemoteConnectionInfo
          {
            ProcessId = uint.Parse(space < 0 ? hello : hello.Substring(0, space)),
            CommandLine = space < 0 ? "" : hello.Substring(space + 1)
          };
          profile = new Profile(info, new StreamWriter(stream) {AutoFlush = true});
          if (!myCallbacks.Accept(profile))
          {
            profile.WriteLine("declined");
            return;
          }
          if (profile.StartImmediately)
            profile.WriteLine("start " + profile.StartGroup);
          // Ready before the answer, so that a process told "accepted" follows every later command.
          myCallbacks.StateChanged(CoreRemoteProfileState.Ready, profile);
          profile.WriteLine("accepted");
          while (reader.ReadLine() != null)
          {
          }
          profile.Close();
          myCallbacks.StateChanged(CoreRemoteProfileState.Terminating, profile);
        }
        catch (Exception e)
        {
          if (!myClosed && !(profile != null && profile.IsClosed))
            myCallbacks.Alert(new AlertArgs(e), profile);
          if (profile != null && !profile.IsClosed)
          {
            profile.Close();
            myCallbacks.StateChanged(CoreRemoteProfileState.Terminating, profile);
          }
        }
        finally
        {
          client.Close();
          lock (myClients) myClients.Remove(client);
        }
      }
    }

    private class Profile : IMeasureCoreRemoteProfile, IMeasureAcceptParameters
    {
      private readonly StreamWriter myWriter;

      public Profile(RemoteConnectionInfo info, StreamWriter writer)
      {
        ConnectionInfo = info;
        myWriter = writer;
      }

      public RemoteConnectionInfo ConnectionInfo { get; private set; }
      public bool StartImmediately { get; private set; }
      public string StartGroup { get; private set; }
      public bool IsClosed { get; private set; }

      public void SetStartImmediately(string groupName)
      {
        StartImmediately = true;
        StartGroup = groupName;
      }

      public void Start(string groupName)
      {
        WriteLine("start " + groupName);
      }

      public void Stop(MeasureStopMode mode)
      {
        WriteLine("stop " + mode);
      }

      /// <summary>A closed connection throws InvalidOperationException: the profiler is disposed.</summary>
      public void WriteLine(string line)
      {
        lock (myWriter)
        {
          if (IsClosed) throw new InvalidOperationException("The profiled process has disconnected.");
          try
          {
            myWriter.WriteLine(line);
          }
          catch (IOException e)
          {
            IsClosed = true;
            throw new InvalidOperationException("The profiled process has disconnected.", e);
          }
        }
      }

      public void Close()
      {
        lock (myWriter) IsClosed = true;
      }
    }
  }
}
