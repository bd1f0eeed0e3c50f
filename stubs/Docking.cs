// Stand-in for the host platform's theming and tab-well docking: colours kept by key, and a
// docking manager whose document windows are kept as tabs, one of them active.
using System.Collections.Generic;
using System.Drawing;
using JetBrains.Application.UI.Components.Theming;
using JetBrains.DataFlow;

namespace JetBrains.Application.UI.Components.Theming
{
  public enum ThemeColor
  {
    ActiProDockSiteBackground,
    StatusBarBackground,
    StatusBarForeground
  }
}

namespace JetBrains.Standalone.Shell.Components.Theming
{
  public class ColorTheme
  {
    private readonly Dictionary<ThemeColor, Color> myColors = new Dictionary<ThemeColor, Color>();

    public void SetGDIColor(ThemeColor key, Color color)
    {
      myColors[key] = color;
    }

    public Color GetGDIColor(ThemeColor key)
    {
      return myColors[key];
    }
  }

  public abstract class StandaloneThemeColorFiller
  {
    public abstract void FillColorTheme(ColorTheme theme);
  }
}

namespace JetBrains.Standalone.TabWell.StdApplicationUI.Docking
{
  public class WindowFrame
  {
    private readonly SimpleSignal myClosed;

    public WindowFrame(Lifetime lifetime)
    {
      myClosed = new SimpleSignal(lifetime, "WindowFrame.Closed");
    }

    public ISimpleSignal Closed
    {
      get { return myClosed; }
    }

    public void Close()
    {
      myClosed.Fire();
    }
  }

  /// <summary>A tab of the tab well.</summary>
  public class FramedWindowBase
  {
    private readonly TabWellDockingManager myManager;

    public FramedWindowBase(Lifetime lifetime, TabWellDockingManager manager, string title)
    {
      myManager = manager;
      Title = title;
      Frame = new WindowFrame(lifetime);
    }

    public string Title { get; set; }
    public object Content { get; set; }
    public WindowFrame Frame { get; private set; }

    public void Activate()
    {
      myManager.ActiveWindow.SetValue(this);
    }
  }

  public interface ITabWellDockingManager
  {
    IProperty<FramedWindowBase> ActiveWindow { get; }
    FramedWindowBase CreateDocumentWindow(Lifetime lifetime, string title);
  }

  /// <summary>Keeps the open document windows; closing a frame or ending its lifetime drops the window.</summary>
  [Application.ShellComponent]
  public class TabWellDockingManager : ITabWellDockingManager
  {
    public TabWellDockingManager(Lifetime lifetime)
    {
      ActiveWindow = new Property<FramedWindowBase>(lifetime, "TabWellDockingManager.ActiveWindow");
      Windows = new List<FramedWindowBase>();
    }

    public IProperty<FramedWindowBase> ActiveWindow { get; private set; }
    public IList<FramedWindowBase> Windows { get; private set; }

    public FramedWindowBase CreateDocumentWindow(Lifetime lifetime, string title)
    {
      var window = new FramedWindowBase(lifetime, this, title);
      Windows.Add(window);
      window.Frame.Closed.Advise(lifetime, () => Drop(window));
      lifetime.AddAction(() => Drop(window));
      return window;
    }

    private void Drop(FramedWindowBase window)
    {
      if (!Windows.Remove(window)) return;
      if (ActiveWindow.Value == window)
        ActiveWindow.SetValue(null);
    }
  }
}
