/*
 * Declares an empty General page under Environment, first by Sequence 0, into which the icon theme
 * page nests.
 */
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.dotCover.StandaloneRunner.Resources;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "General", typeof (InfrastructurePrivateThemedIcons.GeneralOptionsPage),
    ParentId = DotCoverEnvironmentOptionsPage.PageId, Sequence = 0, HelpKeyword = "Reference__Options__Environment__General")]
  internal class DotCoverGeneralOptionsPage : AEmptyOptionsPage
  {
    /// <summary>
    /// Referenced as ParentId by DotCoverIconsThemeOptionsPage.
    /// </summary>
    public new const string PageId = "StandaloneGeneral";
  }
}
