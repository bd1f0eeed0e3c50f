/*
 * Declares an empty Environment options page that serves as the parent for the General and
 * Feedback pages.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage(PageId, "Environment", null)]
  internal class DotCoverEnvironmentOptionsPage : AEmptyOptionsPage
  {
    internal const string PageId = "StandaloneEnvironment";
  }
}
