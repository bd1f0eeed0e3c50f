/*
 * Registers a web proxy settings page for the standalone runner with its own page id, title, icon
 * and help keyword, while all its behaviour comes from the base page.
 */
using JetBrains.Util;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionPages;
using JetBrains.Application.UI.Options.Options.ThemedIcons;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  /// <summary>
  /// ParentId nests this page beneath the environment options page, so it is listed there rather
  /// than at the top level.
  /// </summary>
  [DotCoverOptionsPage(PageId, "Web Proxy Settings", typeof (OptionsThemedIcons.ConnectionSettings), ParentId = DotCoverEnvironmentOptionsPage.PageId, HelpKeyword = "Reference__Options__Environment__Web_Proxy_Settings")]
  internal class DotCoverWebProxySettingsOptionsPage : WebProxySettingsPageBase
  {
    /// <summary>
    /// Hides the base PageId; the attribute above uses this constant, so the page registers under
    /// StandaloneWebProxySettings.
    /// </summary>
    public new const string PageId = "StandaloneWebProxySettings";

    public DotCoverWebProxySettingsOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
