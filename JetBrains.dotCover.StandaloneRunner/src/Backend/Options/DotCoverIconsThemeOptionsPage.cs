/*
 * Builds the icon theme section of the General options page: a combo box bound to the icon theme
 * setting and a live preview of sample icons. The setting is turned into a derived property of
 * IconTheme values, which the preview receives together with every sample icon gathered from all
 * registered sample providers.
 */
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Icons;
using JetBrains.Application.Icons.Settings;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Icons.Settings;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  /// <summary>
  /// ParentId and AutomationChild nesting attach this page to the General page at Sequence 1.
  /// </summary>
  [DotCoverOptionsPage(PageId, "StandaloneIconsTheme", null, ParentId = DotCoverGeneralOptionsPage.PageId, NestingType = OptionPageNestingType.AutomationChild, IsAlignedWithParent = true, Sequence = 1)]
  internal class DotCoverIconsThemeOptionsPage : CustomSimpleOptionsPage
  {
    public new const string PageId = "StandaloneIconsTheme";

    public DotCoverIconsThemeOptionsPage([NotNull] Lifetime lifetime, [NotNull] OptionsSettingsSmartContext optionsSettingsSmartContext,
      [NotNull][ItemNotNull] IEnumerable<IIconsForIconThemeSelectionSample> samples, [NotNull]IThreading threading, 
      [NotNull]ThemedIconManager.IconIdOwnersMap iconIdOwners, [NotNull]IViewable<IThemedIconThemeOracle> themeOracles, 
      [NotNull]ILogger logger)
      : base(lifetime, optionsSettingsSmartContext)
    {
      // The derived property recomputes through IconSelectionToTheme whenever the setting changes
      // during the lifetime, so the preview follows the combo box.
      var currentTheme = optionsSettingsSmartContext.GetValueProperty(lifetime, (ThemedIconSettings key) => key.IconThemeSelection)
        .Select(lifetime, "IconThemeSelection => IconTheme property", IconSelectionToTheme);
      // Flattens the icons of all sample providers into one sequence, and because SelectMany is
      // deferred, providers are read only when the preview iterates it.
      var allSamples = samples.SelectMany(sample => sample.SampleIcons);

      AddComboOption((ThemedIconSettings key) => key.IconThemeSelection, "Application icons theme:",
        new RadioOptionPoint(IconThemeSelection.Automatic, "Automatic selection"),
        new RadioOptionPoint(IconThemeSelection.Color, "Color"),
        new RadioOptionPoint(IconThemeSelection.Gray, "Gray"),
        new RadioOptionPoint(IconThemeSelection.GrayDark, "Dark Gray"));

      AddCustomOption(new ThemedIconsPreviewAutomation(lifetime, threading, iconIdOwners, themeOracles, currentTheme, allSamples, logger));
    }

    [CanBeNull]
    private static IconTheme IconSelectionToTheme(IconThemeSelection selection)
    {
      // Color, Gray and GrayDark each map to a theme with that single aspect, while Automatic or
      // any other value falls through to null; for example, choosing Automatic yields a null
      // current theme.
      switch (selection)
      {
        case IconThemeSelection.Color:
          return IconTheme.FromSingleAspect(GenericIconThemeAspect.Color);
        case IconThemeSelection.Gray:
          return IconTheme.FromSingleAspect(GenericIconThemeAspect.Gray);
        case IconThemeSelection.GrayDark:
          return IconTheme.FromSingleAspect(GenericIconThemeAspect.GrayDark);
      }

      return null;
    }
  }
}
