using System.Linq;
using JetBrains.Application.Install.InstallationData;
using JetBrains.dotCover.StandaloneRunner.Startup;
using Xunit;

namespace Tests
{
  public class StandaloneRunnerInstallerTests
  {
    [Fact]
    public void InstallerDataHasTheProgramsShortcutAndTheSnapshotAssociation()
    {
      InstalledFolder[] links;
      InstalledRegistryKey[] keys;
      InstalledRegistryValue[] values;
      StandaloneRunnerInstaller.PrepareInstallerData(out links, out keys, out values);
      const string exe = "JetBrains.dotCover.StandaloneRunner.exe";

      var link = links.Single().Files.Single();
      Assert.Equal(InstallationTargetDirRoot.CommonPrograms, link.Root);
      Assert.Equal(exe, link.Target);
      Assert.EndsWith(".lnk", link.Name);
      Assert.Equal(new[] {@"Software\Classes\" + exe, @"Software\Classes\.dcvr"}, keys.Select(k => k.Key.ToString()));

      var byKey = values.ToDictionary(v => v.Key.ToString(), v => v.Value);
      Assert.Equal(exe, byKey[@"Software\Classes\.dcvr"]);
      Assert.Equal("dotCover Snapshot", byKey[@"Software\Classes\" + exe]);
      Assert.Contains("JetBrains.dotCover.SnapshotIcon.dll", byKey[@"Software\Classes\" + exe + @"\DefaultIcon"]);
      var command = byKey[@"Software\Classes\" + exe + @"\shell\Open\Command"];
      Assert.Matches("^\"\\$\\(INSTALLDIR\\).JetBrains\\.dotCover\\.StandaloneRunner\\.exe\" \"%1\"$", command);
      Assert.All(values, v => Assert.Equal(string.Empty, v.Name));
    }
  }
}
