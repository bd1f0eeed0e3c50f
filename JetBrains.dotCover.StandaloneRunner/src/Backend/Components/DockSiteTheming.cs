/*
 * Restyles each dock site the docking manager exposes: whenever a non-null DockSite value appears
 * during the shell lifetime, the callback sets its background and fills its resource dictionary
 * with Actipro overrides for the tabbed document container. The three brushes are created once per
 * component and handed to each dock site, so all sites share the same brush instances. The
 * remaining colours come from the stock WPF Brushes.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Themes;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.DataFlow;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class DockSiteTheming
  {
    /// <summary>
    /// Used for the dock site background and for tabs that are neither active nor hovered, so
    /// inactive tabs blend into the site.
    /// </summary>
    private readonly SolidColorBrush myBackgroundBrush = new SolidColorBrush(Color.FromRgb(199, 206, 218));
    /// <summary>
    /// Marks the active tab, focused or merely selected, for both background and border, and also
    /// the tab control's active background.
    /// </summary>
    private readonly SolidColorBrush myActiveTabItemBrush = new SolidColorBrush(Color.FromRgb(67, 148, 230));
    private readonly SolidColorBrush myTabItemHoverBrush = new SolidColorBrush(Color.FromRgb(248, 248, 248));

    public DockSiteTheming(
      [NotNull] Lifetime lifetime,
      [NotNull] IActiProDockingManager actiProDockingManager)
    {
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (actiProDockingManager == null)
        throw new ArgumentNullException("actiProDockingManager");
      // ResourceDictionary.Add throws if a key is already present, so each key may appear only
      // once in this list.
      actiProDockingManager.DockSite.ForEachValue_NotNull(lifetime, (dockSiteLifetime, dockSite) => {
        dockSite.Background = myBackgroundBrush;
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey, myActiveTabItemBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey, myActiveTabItemBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlPaddingNormalThicknessKey, new Thickness(0, 4, 0, 0));

        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey, myActiveTabItemBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey, myActiveTabItemBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveFocusedBrushKey, myActiveTabItemBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderActiveSelectedBrushKey, myActiveTabItemBrush);
        // White foreground and glyph background pair with the active brush on the selected tab,
        // and the inactive selected glyph background is white as well.
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey, Brushes.White);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundActiveSelectedBrushKey, Brushes.White);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundInactiveSelectedBrushKey, Brushes.White);

        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundNormalBrushKey, myBackgroundBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalBrushKey, myBackgroundBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundNormalBrushKey, Brushes.Black);

        // Hover uses the near-white brush for both fill and border, with black text and glyph
        // background.
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBackgroundHoverBrushKey, myTabItemHoverBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderHoverBrushKey, myTabItemHoverBrush);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemForegroundHoverBrushKey, Brushes.Black);
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey, Brushes.Black);

        // A bottom margin of -0.01 pulls the header strip down by a hundredth of a unit.
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey, new Thickness(0, 0, 0, -0.01));

        // A zero corner radius gives tab borders in the normal state square corners.
        dockSite.Resources.Add(AssetResourceKeys.TabbedMdiContainerTabItemBorderNormalCornerRadiusKey, new CornerRadius(0));
      });
    }
  }
}
