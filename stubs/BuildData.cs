// Stand-in for the build host's and installer's data types: plain data that the build host reads.
using System;
using System.Collections.Generic;
using JetBrains.Application.BuildScript;
using JetBrains.Application.BuildScript.Common;
using JetBrains.Application.BuildScript.Solution;
using JetBrains.Application.BuildScript.Utilities;
using JetBrains.Util;

namespace JetBrains.Build
{
  /// <summary>Marks a method that the build host calls as a build step.</summary>
  [AttributeUsage(AttributeTargets.Method)]
  public sealed class BuildStepAttribute : Attribute
  {
  }
}

namespace JetBrains.Application.BuildScript
{
  public class ProductInfo
  {
    public DateTime SubscriptionCheckDate { get; set; }
    public string ProductTechnicalName { get; set; }
    public string ProductPresentableName { get; set; }
    public string ProductDetails { get; set; }
    public DateTime BuildDate { get; set; }
    public string ProductUrl { get; set; }
    public string ProductTwitterUrl { get; set; }
    public string ProductUrlEvaluate { get; set; }
    public string CompanyName { get; set; }
    public string CompanyNameLegal { get; set; }
    public string Version { get; set; }
    public string VersionMarketingString { get; set; }
    public string Icon { get; set; }
  }
}

namespace JetBrains.Util.Dotnet.TargetFrameworkIds
{
  public class SubplatformName
  {
    public SubplatformName(RelativePath path)
    {
      Path = path;
    }

    public RelativePath Path { get; private set; }
  }
}

namespace JetBrains.Application.BuildScript.Compile
{
  /// <summary>The subplatforms whose assemblies are built from sources.</summary>
  public class AllAssembliesOnSources
  {
    private readonly IList<Util.Dotnet.TargetFrameworkIds.SubplatformName> mySubplatforms;

    public AllAssembliesOnSources(IList<Util.Dotnet.TargetFrameworkIds.SubplatformName> subplatforms)
    {
      mySubplatforms = subplatforms;
    }

    public bool Has(Util.Dotnet.TargetFrameworkIds.SubplatformName name)
    {
      return mySubplatforms.Contains(name);
    }
  }
}

namespace JetBrains.Application.BuildScript.Solution
{
  public class JetSubplatformSpec
  {
    public string HostName { get; set; }
  }
}

namespace JetBrains.Application.BuildScript.Utilities
{
  public class JetSubplatformZoningSpecArtifact
  {
    public string[] Activates { get; set; }
  }
}

namespace JetBrains.Application.BuildScript.Common
{
  public class JetPackageMetadata
  {
    public ProductInfo ProductInfo { get; set; }
    public JetSubplatformSpec Spec { get; set; }
    public JetSubplatformZoningSpecArtifact ZoningSpec { get; set; }
  }
}

namespace JetBrains.Application.BuildScript.PackageSpecification
{
  public class SubplatformComponentForPackagingFast
  {
    public SubplatformComponentForPackagingFast(Util.Dotnet.TargetFrameworkIds.SubplatformName name, JetPackageMetadata metadata)
    {
      Name = name;
      Metadata = metadata;
    }

    public Util.Dotnet.TargetFrameworkIds.SubplatformName Name { get; private set; }
    public JetPackageMetadata Metadata { get; private set; }
  }
}

namespace JetBrains.dotCover.Resources.BuildScript
{
  public static class DotCoverConstants
  {
    public const string ProductSemanticVersion = "2017.3.3";
  }

  public static class UltimateLicensingConstants
  {
    public static readonly DateTime ProductBuiltDateUsedForSubscriptionCheck = new DateTime(2018, 1, 31);
  }
}

namespace JetBrains.Application.Install.InstallationData
{
  public enum InstallationTargetDirRoot
  {
    Prod,
    CommonPrograms
  }

  public enum InstalledRegistryHive
  {
    HKLM,
    HKCU
  }

  public static class InstallationMacroName
  {
    public const string INSTALLDIR = "INSTALLDIR";
  }

  public class InstalledShellLink
  {
    public InstalledShellLink(string name, InstallationTargetDirRoot root, RelativePath relativePath, string target)
    {
      Name = name;
      Root = root;
      RelativePath = relativePath;
      Target = target;
    }

    public string Name { get; private set; }
    public InstallationTargetDirRoot Root { get; private set; }
    public RelativePath RelativePath { get; private set; }
    public string Target { get; private set; }
  }

  public class InstalledFolder
  {
    public InstalledFolder(string source, InstallationTargetDirRoot root, RelativePath relativePath)
    {
      Source = source;
      Root = root;
      Files = new List<InstalledShellLink>();
    }

    public string Source { get; private set; }
    public InstallationTargetDirRoot Root { get; private set; }
    public IList<InstalledShellLink> Files { get; private set; }

    public InstalledFolder AddFile(InstalledShellLink link)
    {
      Files.Add(link);
      return this;
    }
  }

  public class InstalledRegistryKey
  {
    public InstalledRegistryKey(InstalledRegistryHive hive, BackSlashSeparatedRelativePath key)
    {
      Hive = hive;
      Key = key;
    }

    public InstalledRegistryHive Hive { get; private set; }
    public BackSlashSeparatedRelativePath Key { get; private set; }
  }

  public class InstalledRegistryValue
  {
    public InstalledRegistryValue(InstalledRegistryHive hive, BackSlashSeparatedRelativePath key, string name, string value)
    {
      Hive = hive;
      Key = key;
      Name = name;
      Value = value;
    }

    public InstalledRegistryHive Hive { get; private set; }
    public BackSlashSeparatedRelativePath Key { get; private set; }
    public string Name { get; private set; }
    public string Value { get; private set; }
  }
}
