// Stand-in for the host platform's licensing, product description and expiry: the licence server
// stand-in allows nothing, always, and the expiry stand-in never allows the product to run.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using JetBrains.Application.Environment;
using JetBrains.Application.License2;
using JetBrains.Application.UI.License.License2;
using JetBrains.DataFlow;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Application.License2
{
  public enum EvaluationUsageMode
  {
    None,
    Evaluation
  }

  public abstract class LicensedEntity
  {
    public abstract string ProductGuid { get; }
    public abstract EvaluationUsageMode Mode { get; }
    public abstract IEnumerable<string> Signatures { get; }
  }

  public interface ILicenseCheckResult
  {
    IProperty<IList<LicensedEntity>> AllowedEntities { get; }
  }

  public interface ILicenseCheckPolicy
  {
    bool DoShowLicenseDialog(LicenseViewModel model);
    bool DoShutdownShell(LicenseViewModel model);
  }

  /// <summary>The licence server stand-in: it allows nothing, always.</summary>
  public static class LicenseServer
  {
    public static IList<LicensedEntity> GetAllowedEntities()
    {
      return new List<LicensedEntity>();
    }
  }

  /// <summary>The licence dialog stand-in: it says the product is not licensed.</summary>
  public static class LicenseDialog
  {
    public static void Show(LicenseViewModel model)
    {
      Console.WriteLine("License: the product is not licensed.");
      Logger.GetLogger("LicenseDialog").Info("The product is not licensed.");
    }
  }
}

namespace JetBrains.Application.UI.License.License2
{
  public class LicenseViewModel : ILicenseCheckResult
  {
    public LicenseViewModel(Lifetime lifetime, IList<LicensedEntity> allowedEntities)
    {
      AllowedEntities = new Property<IList<LicensedEntity>>(lifetime, "LicenseViewModel.AllowedEntities", allowedEntities);
    }

    public IProperty<IList<LicensedEntity>> AllowedEntities { get; private set; }
  }
}

namespace JetBrains.Standalone.Shell.License
{
  /// <summary>The platform's default policy: unlicensed when nothing is allowed.</summary>
  [Application.ShellComponent]
  public class StandaloneLicenseCheckPolicy : ILicenseCheckPolicy
  {
    public bool DoShowLicenseDialog(LicenseViewModel model)
    {
      return !model.AllowedEntities.Value.Any();
    }

    public bool DoShutdownShell(LicenseViewModel model)
    {
      return !model.AllowedEntities.Value.Any();
    }
  }
}

namespace JetBrains.Application.BuildScript.Application
{
  public interface IApplicationTrait
  {
    string MainMenuActionID { get; }
    string MainToolbarActionID { get; }
  }

  [Flags]
  public enum SingleInstanceStandaloneProductBehaviorFlags
  {
    Nothing = 0,
    ActivateRunningInstance = 1
  }

  public interface IStandaloneApplicationTrait
  {
    JetBrains.UI.RichText.RichText CommandLineHelpText { get; }
    SingleInstanceStandaloneProductBehaviorFlags SingleInstanceBehavior { get; }
  }

  [EnvironmentComponent]
  public class HostInfo
  {
  }
}

namespace JetBrains.UI.RichText
{
  public class RichText
  {
  }
}

namespace JetBrains.Application.Shell
{
  /// <summary>The platform's component that applies logging keys of the command line; here it does nothing.</summary>
  public class ApplyCommandLineKeysToLogger
  {
    public ApplyCommandLineKeysToLogger(Hosting.IHostCommandLine commandLine)
    {
    }
  }
}

namespace JetBrains.dotCover.Resources.Registry
{
  /// <summary>The expiry stand-in: this build never counts as allowed to run.</summary>
  public static class HardcodedTimeBomb
  {
    public static bool ProductIsAllowedToRun()
    {
      return false;
    }
  }
}

namespace JetBrains.dotCover.Resources
{
  public interface IDotCoverProductZone : Application.BuildScript.Application.Zones.IZone
  {
  }

  public abstract class DotCoverLicensedEntity : LicensedEntity
  {
    protected DotCoverLicensedEntity(bool evaluation)
    {
    }

    /// <summary>A GUID derived from the package's id; null without a package.</summary>
    protected static string CreateProductGuid(ApplicationPackage package)
    {
      if (package == null) return null;
      using (var md5 = MD5.Create())
        return new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(package.Id))).ToString();
    }
  }

  public class DotCoverHostProductInfo
  {
    public DotCoverHostProductInfo(Lifetime lifetime, Application.BuildScript.Application.HostInfo hostInfo, ApplicationPackages packages, ILogger logger)
    {
    }
  }

  public static class DotCoverLoggerInitializer
  {
    /// <summary>Every logger writes to the file (relative to the startup folder) from the level on; INFO when none is given.</summary>
    public static void Initialize(string name, FileSystemPath startupDirectory, string logFile, string logLevel)
    {
      LoggingLevel level;
      if (!Enum.TryParse(logLevel, true, out level)) level = LoggingLevel.INFO;
      Logger.Configure(startupDirectory.Combine(logFile).FullPath, level);
      Logger.GetLogger(name).Info(name + " started");
    }
  }
}
