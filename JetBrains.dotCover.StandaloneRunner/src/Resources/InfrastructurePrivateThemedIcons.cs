using JetBrains.UI.Icons;
using JetBrains.UI.Icons.CompiledIcons;

namespace JetBrains.dotCover.StandaloneRunner.Resources
{
  internal sealed class InfrastructurePrivateThemedIcons
  {
    /// <summary>
    /// The resource path, index 0 and name here must match the ones in Id exactly. Both are
    /// separate literals, so edit them together.
    /// </summary>
    [CompiledIconClass("dotCover.Shell;component/Resources/InfrastructureIcons/ThemedIcons.Infrastructure.Generated.Xaml", 0, "JetBrainsDotCoverStandaloneRunnerResourcesInfrastructureGeneralOptionsPage")]
    internal sealed class GeneralOptionsPage : CompiledIconClass
    {
      internal static IconId Id = new CompiledIconId("dotCover.Shell;component/Resources/InfrastructureIcons/ThemedIcons.Infrastructure.Generated.Xaml", 0, "JetBrainsDotCoverStandaloneRunnerResourcesInfrastructureGeneralOptionsPage");
    }
  }
}
