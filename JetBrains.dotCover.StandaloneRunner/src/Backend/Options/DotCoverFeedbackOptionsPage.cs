/*
 * Adds the product feedback page under Environment, reusing the base page's behaviour with only
 * its own id, icon and help keyword.
 */
using JetBrains.Application;
using JetBrains.Application.UI.Options;
using JetBrains.Application.Src.UI.Icons;
using JetBrains.DataFlow;
using JetBrains.UI.SrcView.OptionPages.ActivityTracking;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "Feedback", typeof (UsageStatisticsThemedIcons.ProductUsagePage),
    ParentId = DotCoverEnvironmentOptionsPage.PageId, Sequence = 1, HelpKeyword = "Reference__Options__Environment__Feedback")]
  internal class DotCoverFeedbackOptionsPage : ProductFeedbackPageBase
  {
    /// <summary>
    /// The new modifier hides the base class PageId, so code reaching this page through the base
    /// type sees the base value.
    /// </summary>
    public new const string PageId = "StandaloneFeedback";

    public DotCoverFeedbackOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}
