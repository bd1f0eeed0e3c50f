// WPF-only stand-ins, kept apart from the rest: the third-party docking library's dock site and
// resource keys, the dock-site docking manager, and the welcome screen's data, view model and
// control. None of these loads under Mono.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Docking;
using JetBrains.DataFlow;
using JetBrains.Profiler;
using JetBrains.Profiler.History;
using JetBrains.UI.Application;

namespace ActiproSoftware.Windows.Controls.Docking
{
  public class DockSite : Control
  {
  }
}

namespace ActiproSoftware.Windows.Themes
{
  public static class AssetResourceKeys
  {
    public static readonly object TabbedMdiContainerTabControlBackgroundActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabControlBackgroundActiveNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabControlHeaderTopMarginNormalThicknessKey = new object();
    public static readonly object TabbedMdiContainerTabControlPaddingNormalThicknessKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBackgroundNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderActiveFocusedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemBorderNormalCornerRadiusKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemForegroundNormalBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemGlyphBackgroundActiveSelectedBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemGlyphBackgroundHoverBrushKey = new object();
    public static readonly object TabbedMdiContainerTabItemGlyphBackgroundInactiveSelectedBrushKey = new object();
  }
}

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  public interface IActiProDockingManager
  {
    IProperty<DockSite> DockSite { get; }
  }

  /// <summary>Holds the main window's dock site.</summary>
  [Application.ShellComponent]
  public class ActiProDockingManager : IActiProDockingManager
  {
    public ActiProDockingManager(Lifetime lifetime)
    {
      DockSite = new Property<DockSite>(lifetime, "ActiProDockingManager.DockSite", new DockSite());
    }

    public IProperty<DockSite> DockSite { get; private set; }
  }
}

namespace JetBrains.Profiler.HistoryUI.ViewModel
{
  public class WelcomeData
  {
    public WelcomeData(object icon, string title, string description, string actionText, string historyTitle, TextAlignment alignment)
    {
      Title = title;
    }

    public string Title { get; private set; }
  }

  /// <summary>The welcome page's model: its user actions call the executor it is given.</summary>
  public class WelcomeScreenVm
  {
    public WelcomeScreenVm(Lifetime lifetime, IHistoryManager historyManager, IWelcomeScreenActionsExecutor executor, object factories,
      WelcomeData data, ProfileMode[] modes)
    {
    }

    public Brush EmptyScreenBackground { get; set; }
  }
}

namespace JetBrains.Profiler.HistoryUI
{
  public class WelcomeScreenControl : UserControl
  {
  }
}
