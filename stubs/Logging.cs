// Stand-in for the platform's logging: every logger writes to the one file that the log set-up
// names, from the level it names on; until then nothing is written.
using System;
using System.IO;
using JetBrains.Util.Logging;

namespace JetBrains.Util
{
  public enum LoggingLevel
  {
    OFF,
    FATAL,
    ERROR,
    WARN,
    INFO,
    VERBOSE,
    TRACE
  }

  public interface ILogger
  {
    bool IsEnabled(LoggingLevel level);
    void Log(LoggingLevel level, string message);
  }

  public static class LoggerExtensions
  {
    public static bool IsVersboseEnabled(this ILogger logger)
    {
      return logger.IsEnabled(LoggingLevel.VERBOSE);
    }

    public static void Verbose(this ILogger logger, string format, params object[] args)
    {
      if (logger.IsEnabled(LoggingLevel.VERBOSE))
        logger.Log(LoggingLevel.VERBOSE, args.Length == 0 ? format : string.Format(format, args));
    }

    public static void Info(this ILogger logger, string message)
    {
      logger.Log(LoggingLevel.INFO, message);
    }

    public static void LogException(this ILogger logger, Exception exception)
    {
      logger.Log(LoggingLevel.ERROR, exception.ToString());
    }

    public static void LogExceptionSilently(this ILogger logger, Exception exception)
    {
      logger.LogException(exception);
    }
  }
}

namespace JetBrains.Util.Logging
{
  public static class Logger
  {
    private static readonly object ourLock = new object();
    private static string ourFile;
    private static LoggingLevel ourLevel = LoggingLevel.OFF;

    /// <summary>From now on every logger appends to the file from the level on.</summary>
    public static void Configure(string file, LoggingLevel level)
    {
      lock (ourLock)
      {
        ourFile = file;
        ourLevel = level;
      }
    }

    public static ILogger GetLogger(string category)
    {
      return new FileLogger(category);
    }

    public static void LogExceptionSilently(Exception exception)
    {
      GetLogger("Logger").LogExceptionSilently(exception);
    }

    public static void CatchSilent(Action action)
    {
      try
      {
        action();
      }
      catch (Exception e)
      {
        LogExceptionSilently(e);
      }
    }

    private class FileLogger : ILogger
    {
      private readonly string myCategory;

      public FileLogger(string category)
      {
        myCategory = category;
      }

      public bool IsEnabled(LoggingLevel level)
      {
        return ourFile != null && level != LoggingLevel.OFF && level <= ourLevel;
      }

      public void Log(LoggingLevel level, string message)
      {
        if (!IsEnabled(level)) return;
        lock (ourLock)
          File.AppendAllText(ourFile, string.Format("{0:HH:mm:ss.fff} |{1}| {2} | {3}{4}", DateTime.Now, level.ToString()[0], myCategory, message, Environment.NewLine));
      }
    }
  }
}
