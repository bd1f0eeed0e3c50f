// Stand-in for the host platform that runs the standalone program: its command line, a shell that
// composes components by zones, a message loop with queued work, shutdown requests, and the
// licence check (the licence server stand-in allows nothing, always).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.Components;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.Hosting;
using JetBrains.Application.License2;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.License.License2;
using JetBrains.DataFlow;
using JetBrains.Threading;
using JetBrains.Util;
using JetBrains.Util.Logging;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.Application.Hosting
{
  public interface IHostCommandLine
  {
    FileSystemPath StartupDirectory { get; }
    IList<string> NonKeyedParameters { get; }
    bool IsKeyDefined(string key);
    string TryGetKeyValue(string key);
  }

  /// <summary>Keyed parameters are /Key=Value, /Key and --Key=Value with a plain word for Key.</summary>
  public class HostCommandLine : IHostCommandLine
  {
    private static readonly Regex ourKeyed = new Regex(@"^(?:/(\w+)(?:=(.*))?|--(\w+)=(.*))$", RegexOptions.Singleline);
    private readonly Dictionary<string, string> myKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

    public HostCommandLine(FileSystemPath startupDirectory, string[] args)
    {
      StartupDirectory = startupDirectory;
      NonKeyedParameters = new List<string>();
      foreach (var arg in args)
      {
        var match = ourKeyed.Match(arg);
        if (!match.Success)
          NonKeyedParameters.Add(arg);
        else if (match.Groups[1].Success)
          myKeys[match.Groups[1].Value] = match.Groups[2].Success ? match.Groups[2].Value : null;
        else
          myKeys[match.Groups[3].Value] = match.Groups[4].Value;
      }
    }

    public FileSystemPath StartupDirectory { get; private set; }
    public IList<string> NonKeyedParameters { get; private set; }

    public bool IsKeyDefined(string key)
    {
      return myKeys.ContainsKey(key);
    }

    public string TryGetKeyValue(string key)
    {
      return myKeys.GetValueSafe(key);
    }
  }

  public interface IJetHostMixin
  {
  }
}

namespace JetBrains.Application.Env
{
  public class InitStdWindowsAppFxHostMixin : Hosting.IJetHostMixin
  {
  }
}

namespace JetBrains.Application.Environment.HostParameters
{
  public class NativeComponentManagerProxyHostMixin : Hosting.IJetHostMixin
  {
  }
}

namespace JetBrains.Util.Threading.Tasks
{
  public enum TaskPriority
  {
    Normal,
    High
  }
}

namespace JetBrains.Threading
{
  /// <summary>Runs work at once unless inside another guarded run; then after it.</summary>
  public class ReentrancyGuard
  {
    private readonly Queue<Action> myQueue = new Queue<Action>();
    private bool myExecuting;

    public void ExecuteOrQueue(string name, Action action, TaskPriority priority)
    {
      myQueue.Enqueue(action);
      if (myExecuting) return;
      myExecuting = true;
      try
      {
        while (myQueue.Count > 0)
          myQueue.Dequeue()();
      }
      finally
      {
        myExecuting = false;
      }
    }
  }

  public class ShellLocks
  {
    private readonly ReentrancyGuard myReentrancyGuard = new ReentrancyGuard();

    public ReentrancyGuard ReentrancyGuard
    {
      get { return myReentrancyGuard; }
    }
  }
}

namespace JetBrains.Application.UI.Components
{
  public interface IUIApplication
  {
    ShellLocks ShellLocks { get; }
  }
}

namespace JetBrains.Application.Threading
{
  public interface IThreading
  {
    /// <summary>Runs the action on the message loop after the delay, unless its lifetime has ended by then.</summary>
    void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action);
  }
}

namespace JetBrains.Application.DataContext
{
  public interface IDataContext
  {
    T GetComponent<T>() where T : class;
  }
}

namespace JetBrains.Application.Environment
{
  public class ApplicationShutdownRequests
  {
    public enum ShutdownErrorStatus
    {
      Ok,
      Error
    }

    private readonly Action myOnRequested;

    public ApplicationShutdownRequests(Action onRequested)
    {
      myOnRequested = onRequested;
    }

    /// <summary>Null until a shutdown is requested.</summary>
    public ShutdownErrorStatus? Status { get; private set; }

    public void ShutdownRequested(ShutdownErrorStatus status)
    {
      Status = status;
      myOnRequested();
    }
  }

  /// <summary>The part types the shell loaded: those of active zones.</summary>
  public class ShellPartCatalogSet
  {
    public ShellPartCatalogSet(IList<Type> types)
    {
      Types = types;
    }

    public IList<Type> Types { get; private set; }
  }

  public class ApplicationPackage
  {
    public ApplicationPackage(string id, IList<Assembly> assemblies)
    {
      Id = id;
      Assemblies = assemblies;
    }

    public string Id { get; private set; }
    public IList<Assembly> Assemblies { get; private set; }
  }

  /// <summary>The packages the program is made of: here, one a program folder.</summary>
  public class ApplicationPackages
  {
    private readonly IList<ApplicationPackage> myPackages;

    public ApplicationPackages(IList<ApplicationPackage> packages)
    {
      myPackages = packages;
    }

    /// <summary>Null, with the error handed to onError, when no package holds the assembly.</summary>
    public ApplicationPackage FindPackageWithAssembly(Assembly assembly, OnError onError)
    {
      var package = myPackages.FirstOrDefault(p => p.Assemblies.Contains(assembly));
      if (package == null)
        onError.Handle(new InvalidOperationException("No package holds the assembly " + assembly.GetName().Name));
      return package;
    }
  }
}

namespace JetBrains.Application.Environment.Components
{
  /// <summary>The platform's internal-mode activator: enabled by /Internal on the command line.</summary>
  [ZoneActivator]
  public class InternalModeProductZoneActivator : IActivate<IInternalVisibilityZone>
  {
    private readonly IHostCommandLine myCommandLine;

    public InternalModeProductZoneActivator(IHostCommandLine commandLine)
    {
      myCommandLine = commandLine;
    }

    public bool ActivatorEnabled()
    {
      return myCommandLine.IsKeyDefined("Internal");
    }
  }
}

namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IStandaloneUIZone : IZone
  {
  }

  public interface IInternalVisibilityZone : IZone
  {
  }
}

namespace JetBrains.Standalone.TabWell.Shell.Host
{
  public class ActiproControlsHostMixin : IJetHostMixin
  {
  }

  /// <summary>
  /// Composes the program from the entry zone's assembly and the assemblies beside it, then runs
  /// the licence check.
  /// </summary>
  public class ShellBasedHost : IDataContext, IThreading, IUIApplication
  {
    private class Queued
    {
      public DateTime Due;
      public long Order;
      public Lifetime Lifetime;
      public Action Action;
    }

    private readonly ILogger myLogger = Logger.GetLogger("ShellBasedHost");
    private readonly LifetimeDefinition myLifetime = Lifetimes.Define();
    private readonly List<Queued> myQueue = new List<Queued>();
    private readonly HashSet<Type> myZones = new HashSet<Type>();
    private readonly List<Type> myComponentTypes = new List<Type>();
    private readonly HashSet<Type> myHidden = new HashSet<Type>();
    private readonly Dictionary<Type, object> myComponents = new Dictionary<Type, object>();
    private readonly HashSet<Type> myCreating = new HashSet<Type>();
    private readonly List<object> myServices = new List<object>();
    private readonly ShellLocks myShellLocks = new ShellLocks();
    private readonly List<Type> myMarkers;
    private long myQueueOrder;

    public ShellBasedHost(Type entryZone, HostCommandLine commandLine, IJetHostMixin[] mixins)
    {
      var assemblies = new List<Assembly> {entryZone.Assembly};
      foreach (var file in Directory.GetFiles(Path.GetDirectoryName(entryZone.Assembly.Location)).Where(f => f.EndsWith(".dll") || f.EndsWith(".exe")))
      {
        try
        {
          var assembly = Assembly.LoadFrom(file);
          if (!assemblies.Contains(assembly)) assemblies.Add(assembly);
        }
        catch (Exception)
        {
          // Not an assembly of this program.
        }
      }
      // The parts are the types, loadable on this runtime, of the assemblies built on this platform.
      var platform = typeof(ShellBasedHost).Assembly.GetName().Name;
      var types = assemblies.Where(a => a.GetName().Name == platform || a.GetReferencedAssemblies().Any(r => r.Name == platform))
        .SelectMany(GetTypes).Where(CanLoad).ToList();
      myMarkers = types.Where(t => t.Name == "ZoneMarker" && t.IsDefined(typeof(ZoneMarkerAttribute), false)).ToList();
      Shutdown = new ApplicationShutdownRequests(() => { lock (myQueue) Monitor.PulseAll(myQueue); });
      myServices.AddRange(new object[] {commandLine, this, Shutdown, new ApplicationPackages(assemblies.Select(a => new ApplicationPackage(a.GetName().Name, new[] {a})).ToList())});

      // Active zones: the entry zone with what it requires, then those of enabled activators, until
      // no activator adds more.
      AddZone(entryZone);
      var activators = new HashSet<Type>();
      for (var changed = true; changed;)
      {
        changed = false;
        foreach (var type in types.Where(t => t.IsDefined(typeof(ZoneActivatorAttribute), false) && !activators.Contains(t) && IsLoaded(t)).ToList())
        {
          activators.Add(type);
          var activator = Create(type);
          var enabled = activator != null && (bool) type.GetMethod("ActivatorEnabled").Invoke(activator, null);
          if (!enabled) continue;
          foreach (var zone in ZonesOf(type, typeof(IActivate<>)))
            changed |= AddZone(zone);
        }
      }

      var loaded = types.Where(t => IsLoaded(t)).ToList();
      Catalog = new ShellPartCatalogSet(loaded);
      myServices.Add(Catalog);
      foreach (var type in loaded.Where(t => t.IsDefined(typeof(EnvironmentComponentAttribute), false) || t.IsDefined(typeof(ShellComponentAttribute), false)))
      {
        myComponentTypes.Add(type);
        foreach (var hidden in ZonesOf(type, typeof(IHideImplementation<>)))
          myHidden.Add(hidden);
      }
      foreach (var type in Candidates(typeof(object)).Where(t => t.IsDefined(typeof(EnvironmentComponentAttribute), false)).ToList())
        Create(type);
      foreach (var type in Candidates(typeof(object)).Where(t => t.IsDefined(typeof(ShellComponentAttribute), false)).ToList())
        Create(type);

      CheckLicense();
    }

    public ShellPartCatalogSet Catalog { get; private set; }
    public ApplicationShutdownRequests Shutdown { get; private set; }

    public Lifetime Lifetime
    {
      get { return myLifetime.Lifetime; }
    }

    public ShellLocks ShellLocks
    {
      get { return myShellLocks; }
    }

    /// <summary>Every created component and service of the type.</summary>
    public IEnumerable<T> GetComponents<T>()
    {
      return myComponents.Values.Concat(myServices).OfType<T>().Distinct();
    }

    public T GetComponent<T>() where T : class
    {
      return GetComponents<T>().SingleOrDefault();
    }

    public void QueueAt(Lifetime lifetime, string name, TimeSpan delay, Action action)
    {
      lock (myQueue)
      {
        myQueue.Add(new Queued {Due = DateTime.UtcNow + delay, Order = myQueueOrder++, Lifetime = lifetime, Action = action});
        Monitor.PulseAll(myQueue);
      }
    }

    /// <summary>Runs queued work in due order until shutdown is requested, then ends the shell's lifetime.</summary>
    public void RunMessageLoop()
    {
      while (true)
      {
        Queued next;
        lock (myQueue)
        {
          if (Shutdown.Status != null) break;
          next = myQueue.OrderBy(q => q.Due).ThenBy(q => q.Order).FirstOrDefault();
          var wait = next == null ? Timeout.InfiniteTimeSpan : next.Due - DateTime.UtcNow;
          if (wait > TimeSpan.Zero || next == null)
          {
            Monitor.Wait(myQueue, wait);
            continue;
          }
          myQueue.Remove(next);
        }
        if (!next.Lifetime.IsTerminated)
          next.Action();
      }
      myLifetime.Terminate();
    }

    private void CheckLicense()
    {
      var policy = (ILicenseCheckPolicy) Resolve(typeof(ILicenseCheckPolicy));
      var model = new LicenseViewModel(Lifetime, LicenseServer.GetAllowedEntities());
      if (policy.DoShowLicenseDialog(model))
        LicenseDialog.Show(model);
      if (policy.DoShutdownShell(model))
        Shutdown.ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Error);
    }

    private bool AddZone(Type zone)
    {
      if (!myZones.Add(zone)) return false;
      foreach (var required in ZonesOf(zone, typeof(IRequire<>)))
        AddZone(required);
      return true;
    }

    private static IEnumerable<Type> ZonesOf(Type type, Type genericInterface)
    {
      return type.GetInterfaces().Where(i => i.IsGenericType && i.GetGenericTypeDefinition() == genericInterface).Select(i => i.GetGenericArguments()[0]);
    }

    /// <summary>Every zone marker of the type's namespace and the enclosing ones, and its own, must have all zones active.</summary>
    private bool IsLoaded(Type type)
    {
      var ns = type.Namespace ?? "";
      var markers = myMarkers.Where(t => ns == t.Namespace || ns.StartsWith(t.Namespace + "."));
      if (markers.Any(marker => ZonesOf(marker, typeof(IRequire<>)).Any(zone => !myZones.Contains(zone))))
        return false;
      var own = type.GetCustomAttribute<ZoneMarkerAttribute>();
      return own == null || own.Zone == null || myZones.Contains(own.Zone);
    }

    private bool CanLoad(Type type)
    {
      try
      {
        RuntimeHelpers.RunClassConstructor(type.TypeHandle);
        return true;
      }
      catch (Exception e)
      {
        // A type this runtime cannot load (WPF under Mono) is left out.
        myLogger.LogException(new InvalidOperationException(type + " cannot load and is left out", e));
        return false;
      }
    }

    private static IEnumerable<Type> GetTypes(Assembly assembly)
    {
      try
      {
        return assembly.GetTypes();
      }
      catch (ReflectionTypeLoadException e)
      {
        return e.Types.Where(t => t != null);
      }
      catch (Exception)
      {
        return Type.EmptyTypes;
      }
    }

    /// <summary>Creates the component once; one whose construction throws is logged and left out (null).</summary>
    private object Create(Type type)
    {
      object component;
      if (myComponents.TryGetValue(type, out component)) return component;
      try
      {
        if (!myCreating.Add(type)) throw new InvalidOperationException("Circular dependency on " + type);
        var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Single();
        var arguments = constructor.GetParameters().Select(p => ResolveParameter(p.ParameterType, type)).ToArray();
        component = constructor.Invoke(arguments);
      }
      catch (Exception e)
      {
        myLogger.LogException(new InvalidOperationException("Component " + type + " failed and is left out", e));
        component = null;
      }
      myCreating.Remove(type);
      myComponents[type] = component;
      return component;
    }

    private object ResolveParameter(Type parameterType, Type owner)
    {
      if (parameterType == typeof(Lifetime)) return Lifetime;
      if (parameterType == typeof(ILogger)) return Logger.GetLogger(owner.Name);
      if (parameterType.IsGenericType && parameterType.GetGenericTypeDefinition() == typeof(IEnumerable<>))
      {
        var itemType = parameterType.GetGenericArguments()[0];
        var items = Candidates(itemType).Select(Create).Where(c => c != null).Concat(myServices.Where(itemType.IsInstanceOfType)).ToList();
        var array = Array.CreateInstance(itemType, items.Count);
        for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
        return array;
      }
      return Resolve(parameterType);
    }

    private IEnumerable<Type> Candidates(Type type)
    {
      return myComponentTypes.Where(t => type.IsAssignableFrom(t) && !myHidden.Contains(t));
    }

    /// <summary>The one service or component of the type left after hiding.</summary>
    private object Resolve(Type type)
    {
      var service = myServices.FirstOrDefault(type.IsInstanceOfType);
      if (service != null) return service;
      var candidates = Candidates(type).ToList();
      if (candidates.Count == 0 && type.IsDefined(typeof(ZoneActivatorAttribute), false))
        candidates.Add(type);
      if (candidates.Count != 1)
        throw new InvalidOperationException(string.Format("{0} components of type {1}", candidates.Count, type));
      var component = Create(candidates[0]);
      if (component == null) throw new InvalidOperationException("Component " + candidates[0] + " has failed");
      return component;
    }
  }
}
