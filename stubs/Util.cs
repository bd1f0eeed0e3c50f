// Stand-in for the platform's Util library (paths, logging, small helpers): a small working
// replacement written from the calls the project makes.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;

namespace JetBrains.Util
{
  public class FileSystemPath
  {
    private FileSystemPath(string path)
    {
      FullPath = path;
    }

    public static FileSystemPath Parse(string path)
    {
      var result = TryParse(path);
      if (result == null) throw new ArgumentException("Invalid path: " + path, "path");
      return result;
    }

    /// <summary>Null for a blank path or one that the file system cannot take.</summary>
    public static FileSystemPath TryParse(string path)
    {
      if (string.IsNullOrWhiteSpace(path) || path.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
        return null;
      return new FileSystemPath(path);
    }

    public string FullPath { get; private set; }

    public string Name
    {
      get { return Path.GetFileName(FullPath); }
    }

    public FileSystemPath Directory
    {
      get { return TryParse(Path.GetDirectoryName(FullPath)); }
    }

    public bool ExistsFile
    {
      get { return File.Exists(FullPath); }
    }

    public FileSystemPath Combine(string name)
    {
      return new FileSystemPath(Path.Combine(FullPath, name));
    }

    public override string ToString()
    {
      return FullPath;
    }
  }

  public class RelativePath
  {
    public static readonly RelativePath Empty = new RelativePath("");

    private readonly string myPath;

    private RelativePath(string path)
    {
      myPath = path;
    }

    public static RelativePath Parse(string path)
    {
      return new RelativePath(path.Replace('/', '\\').Trim('\\'));
    }

    public override string ToString()
    {
      return myPath;
    }
  }

  public class BackSlashSeparatedRelativePath
  {
    private readonly string myPath;

    private BackSlashSeparatedRelativePath(string path)
    {
      myPath = path;
    }

    public static BackSlashSeparatedRelativePath Parse(string path)
    {
      return new BackSlashSeparatedRelativePath(path.Trim('\\'));
    }

    public static BackSlashSeparatedRelativePath operator /(BackSlashSeparatedRelativePath left, BackSlashSeparatedRelativePath right)
    {
      return left / right.myPath;
    }

    public static BackSlashSeparatedRelativePath operator /(BackSlashSeparatedRelativePath left, string right)
    {
      return Parse(left.myPath + "\\" + right);
    }

    public override string ToString()
    {
      return myPath;
    }
  }

  public static class FileSystemUtil
  {
    public static FileSystemPath GetCurrentDirectory()
    {
      return FileSystemPath.Parse(Environment.CurrentDirectory);
    }
  }

  public static class EmptyArray<T>
  {
    public static readonly T[] Instance = new T[0];
  }

  public static class Lazy
  {
    public static System.Lazy<T> Of<T>(T value)
    {
      return new System.Lazy<T>(() => value);
    }

    public static System.Lazy<T> Of<T>(Func<T> factory)
    {
      return new System.Lazy<T>(factory);
    }
  }

  public class Pair<TFirst, TSecond>
  {
    public Pair(TFirst first, TSecond second)
    {
      First = first;
      Second = second;
    }

    public TFirst First { get; private set; }
    public TSecond Second { get; private set; }
  }

  public static class Pair
  {
    public static Pair<TFirst, TSecond> Of<TFirst, TSecond>(TFirst first, TSecond second)
    {
      return new Pair<TFirst, TSecond>(first, second);
    }
  }

  public class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
  {
    public static readonly ReferenceEqualityComparer<T> Default = new ReferenceEqualityComparer<T>();

    public bool Equals(T x, T y)
    {
      return ReferenceEquals(x, y);
    }

    public int GetHashCode(T obj)
    {
      return RuntimeHelpers.GetHashCode(obj);
    }
  }

  public static class UtilExtensions
  {
    public static TValue GetValueSafe<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
    {
      TValue value;
      return dictionary.TryGetValue(key, out value) ? value : default(TValue);
    }

    public static StringBuilder AppendLine(this StringBuilder builder, string format, params object[] args)
    {
      return builder.AppendFormat(format, args).AppendLine();
    }

    public static FileSystemPath GetPath(this Assembly assembly)
    {
      return FileSystemPath.Parse(assembly.Location);
    }

    /// <summary>Kills the process and, where /proc tells them, its children first.</summary>
    public static void KillTree(this Process process, ILogger logger)
    {
      foreach (var child in GetChildren(process.Id))
        Logging.Logger.CatchSilent(() => child.KillTree(logger));
      process.Kill();
    }

    private static IEnumerable<Process> GetChildren(int parentId)
    {
      if (!System.IO.Directory.Exists("/proc")) return EmptyArray<Process>.Instance;
      var children = new List<Process>();
      foreach (var process in Process.GetProcesses())
      {
        try
        {
          // The parent id is the fourth field of /proc/<pid>/stat, after the name in brackets.
          var stat = File.ReadAllText("/proc/" + process.Id + "/stat");
          var fields = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ');
          if (int.Parse(fields[1]) == parentId) children.Add(process);
        }
        catch (IOException)
        {
        }
      }
      return children;
    }
  }

  public class OnError
  {
    private readonly Action<Exception> myHandler;

    private OnError(Action<Exception> handler)
    {
      myHandler = handler;
    }

    public static OnError LogAlgorithmError(ILogger logger)
    {
      return new OnError(logger.LogException);
    }

    public void Handle(Exception exception)
    {
      myHandler(exception);
    }
  }
}
