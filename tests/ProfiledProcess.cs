using System;
using System.IO;
using System.Net.Sockets;

namespace Tests
{
  /// <summary>Plays a profiled process: connects to a controller's endpoint and reads its commands.</summary>
  internal class ProfiledProcess : IDisposable
  {
    private readonly TcpClient myClient = new TcpClient();
    private readonly StreamReader myReader;

    public ProfiledProcess(string connectionString, int processId)
    {
      var colon = connectionString.LastIndexOf(':');
      myClient.Connect(connectionString.Substring(0, colon), int.Parse(connectionString.Substring(colon + 1)));
      myClient.ReceiveTimeout = 5000;
      var stream = myClient.GetStream();
      myReader = new StreamReader(stream);
      var writer = new StreamWriter(stream) {AutoFlush = true};
      writer.WriteLine(processId + " test-process --profiled");
    }

    public string ReadLine()
    {
      return myReader.ReadLine();
    }

    public void Dispose()
    {
      myClient.Close();
    }
  }
}
