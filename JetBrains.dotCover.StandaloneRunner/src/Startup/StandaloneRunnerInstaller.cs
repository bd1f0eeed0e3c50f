/*
 * Build step producing installer data. It creates a Start-menu shortcut to the running executable
 * and HKLM entries that associate the snapshot file extension with that executable. A ProgId key
 * named after the executable gets a description, a default icon from the icon assembly in the
 * install directory, and an open command. The extension key's default value names that ProgId, and
 * all three result sets leave through out parameters.
 */
using System.Collections.Generic;
using System.Reflection;
using JetBrains.Application.Install.InstallationData;
using JetBrains.Build;
using JetBrains.Util;
using RegistryHive = JetBrains.Application.Install.InstallationData.InstalledRegistryHive;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  public static class StandaloneRunnerInstaller
  {
    /// <summary>
    /// Relative registry paths, joined with the / operator below.
    /// </summary>
    private static readonly BackSlashSeparatedRelativePath ClassesKey = BackSlashSeparatedRelativePath.Parse(@"Software\Classes");
    private static readonly BackSlashSeparatedRelativePath DefaultIconPath = BackSlashSeparatedRelativePath.Parse(@"DefaultIcon");
    private static readonly BackSlashSeparatedRelativePath OpenCommandPath = BackSlashSeparatedRelativePath.Parse(@"shell\Open\Command");

    private const string SnapshotIconAssemblyName = "JetBrains.dotCover.SnapshotIcon.dll";

    [BuildStep]
    public static void PrepareInstallerData(out InstalledFolder[] links,
      out InstalledRegistryKey[] registryKeys,
      out InstalledRegistryValue[] registryValues)
    {
      FileSystemPath executablePath = Assembly.GetExecutingAssembly().GetPath();
      // The shortcut file name is three fixed words joined by spaces with a .lnk extension.
      string linkName = string.Format("{0} {1} {2}.lnk", "Fabrikam", "dotCover", "2017.3.3");

      links = new[]
      {
        new InstalledFolder(executablePath.Name, InstallationTargetDirRoot.Prod, null).AddFile(
          new InstalledShellLink(linkName, InstallationTargetDirRoot.CommonPrograms, RelativePath.Empty, executablePath.Name))
      };

      var registryKeyList = new List<InstalledRegistryKey>();
      var registryValueList = new List<InstalledRegistryValue>();

      // The install directory appears in macro form $(name) so the installer can expand it; the
      // paths built from it are not resolved here.
      var targetRoot = FileSystemPath.Parse(string.Format("$({0})", InstallationMacroName.INSTALLDIR));
      var snapshotProgIdKey = ClassesKey / executablePath.Name;
      var snapshotIconPath = targetRoot.Combine(SnapshotIconAssemblyName).FullPath;
      // The quoted executable path is followed by a quoted %1, the shell placeholder for the
      // opened file, so paths containing spaces stay whole.
      var openCommand = string.Format("\"{0}\" \"%1\"", targetRoot.Combine(executablePath.Name).FullPath);

      registryKeyList.Add(new InstalledRegistryKey(RegistryHive.HKLM, snapshotProgIdKey));
      // An empty value name writes the key's default value, here the file type description.
      registryValueList.Add(new InstalledRegistryValue(RegistryHive.HKLM, snapshotProgIdKey, string.Empty, "dotCover Snapshot"));
      registryValueList.Add(new InstalledRegistryValue(RegistryHive.HKLM, snapshotProgIdKey / DefaultIconPath, string.Empty, snapshotIconPath));
      registryValueList.Add(new InstalledRegistryValue(RegistryHive.HKLM, snapshotProgIdKey / OpenCommandPath, string.Empty, openCommand));

      var snapshotClassesKey = ClassesKey/".dcvr";
      registryKeyList.Add(new InstalledRegistryKey(RegistryHive.HKLM, snapshotClassesKey));
      // The extension's default value must equal the ProgId key name used above, which is also
      // executablePath.Name; otherwise the icon and open command would not apply.
      registryValueList.Add(new InstalledRegistryValue(RegistryHive.HKLM, snapshotClassesKey, string.Empty, executablePath.Name));

      registryKeys = registryKeyList.ToArray();
      registryValues = registryValueList.ToArray();
    }
  }
}
