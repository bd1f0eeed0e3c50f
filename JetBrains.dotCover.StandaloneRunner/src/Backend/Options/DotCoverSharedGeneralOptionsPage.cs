/*
 * Registers the shared general options page as the first sub-page (Sequence 0) under the general
 * options page. All of its behaviour comes from SharedGeneralOptionsPageBase, which receives the
 * constructor's arguments unchanged.
 */
using JetBrains.Annotations;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Presentation.Infrastructure.Options;
using JetBrains.DataFlow;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPage("SharedGeneralOptionsPage", "SharedGeneralOptionsPage", null,
    NestingType = OptionPageNestingType.BaseSubPage, Sequence = 0, ParentId = DotCoverGeneralOptionsPage.PageId)]
  public class DotCoverSharedGeneralOptionsPage : SharedGeneralOptionsPageBase
  {
    public DotCoverSharedGeneralOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
      [NotNull] ProductConfigurations productConfigurations) : base(lifetime, optionsSettingsSmartContext,
      productConfigurations)
    {
    }
  }
}
