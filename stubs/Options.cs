// Stand-in for the host platform's options: page attributes and bases, a settings store that keeps
// values, the simple-options model, the page list, icon themes and the updates page.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.Icons;
using JetBrains.Application.Icons.Settings;
using JetBrains.Application.Settings;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Icons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.UI.Icons;
using JetBrains.Util;

namespace JetBrains.Application.Settings
{
  /// <summary>Keeps one property a setting, named by its key type and member.</summary>
  public class SettingsStore
  {
    private readonly Dictionary<string, object> myProperties = new Dictionary<string, object>();

    public IProperty<TValue> GetProperty<TKey, TValue>(Lifetime lifetime, Expression<Func<TKey, TValue>> setting)
    {
      var name = typeof(TKey).FullName + "." + ((MemberExpression) setting.Body).Member.Name;
      object property;
      if (!myProperties.TryGetValue(name, out property))
        myProperties[name] = property = new Property<TValue>(Lifetime.Eternal, name);
      return (IProperty<TValue>) property;
    }
  }
}

namespace JetBrains.Application.UI.Options
{
  public enum OptionPageNestingType
  {
    Normal,
    AutomationChild,
    BaseSubPage
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class OptionsPageAttribute : Attribute
  {
    public OptionsPageAttribute(string id, string name, Type typeofIcon)
    {
      Id = id;
      Name = name;
      TypeofIcon = typeofIcon;
    }

    public string Id { get; private set; }
    public string Name { get; private set; }
    public Type TypeofIcon { get; private set; }
    public string ParentId { get; set; }
    public double Sequence { get; set; }
    public string HelpKeyword { get; set; }
    public OptionPageNestingType NestingType { get; set; }
    public bool IsAlignedWithParent { get; set; }
  }

  public class OptionsSettingsSmartContext
  {
    private readonly SettingsStore myStore;

    public OptionsSettingsSmartContext(SettingsStore store)
    {
      myStore = store;
    }

    public IProperty<TValue> GetValueProperty<TKey, TValue>(Lifetime lifetime, Expression<Func<TKey, TValue>> setting)
    {
      return myStore.GetProperty(lifetime, setting);
    }
  }

  public interface IOptionPagesList
  {
    IEnumerable<Type> PageTypes { get; }
  }

  /// <summary>Lists the catalog's page types whose attribute passes the filter.</summary>
  public class OptionPagesList : IOptionPagesList
  {
    private readonly ShellPartCatalogSet myCatalog;

    public OptionPagesList(ShellPartCatalogSet catalog, ProductConfigurations productConfigurations)
    {
      myCatalog = catalog;
    }

    public IEnumerable<Type> PageTypes
    {
      get
      {
        var filter = CreateCatalogAttributeFilter();
        return myCatalog.Types.Where(filter.Passes).ToList();
      }
    }

    protected virtual CatalogAttributeFilter CreateCatalogAttributeFilter()
    {
      return CatalogAttributeFilter<OptionsPageAttribute>.Instance;
    }
  }

  public abstract class OptionsPageBase
  {
    protected OptionsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
    {
    }
  }
}

namespace JetBrains.Application.Catalogs.Filtering
{
  public abstract class CatalogAttributeFilter
  {
    public abstract bool Passes(Type type);
  }

  /// <summary>Passes the types that carry the attribute itself, not a base of it.</summary>
  public class CatalogAttributeFilter<TAttribute> : CatalogAttributeFilter where TAttribute : Attribute
  {
    public static readonly CatalogAttributeFilter<TAttribute> Instance = new CatalogAttributeFilter<TAttribute>();

    public override bool Passes(Type type)
    {
      return type.GetCustomAttributes(false).Any(attribute => attribute.GetType() == typeof(TAttribute));
    }
  }
}

namespace JetBrains.Application.Environment.RunsProducts
{
  [EnvironmentComponent]
  public class ProductConfigurations
  {
  }
}

namespace JetBrains.Application.UI.Options.OptionsDialog
{
  public abstract class AEmptyOptionsPage
  {
  }

  /// <summary>A page built of simple options, kept in order.</summary>
  public class CustomSimpleOptionsPage : OptionsPageBase
  {
    private readonly Lifetime myLifetime;
    private readonly OptionsSettingsSmartContext myContext;

    public CustomSimpleOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      myLifetime = lifetime;
      myContext = optionsSettingsSmartContext;
      Options = new List<object>();
    }

    public IList<object> Options { get; private set; }

    protected void AddComboOption<TKey, TValue>(Expression<Func<TKey, TValue>> setting, string text, params RadioOptionPoint[] points)
    {
      Options.Add(new ComboOption<TValue>(text, myContext.GetValueProperty(myLifetime, setting), points));
    }

    protected void AddCustomOption(object option)
    {
      Options.Add(option);
    }
  }
}

namespace JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel
{
  public class RadioOptionPoint
  {
    public RadioOptionPoint(object value, string text)
    {
      Value = value;
      Text = text;
    }

    public object Value { get; private set; }
    public string Text { get; private set; }
  }

  /// <summary>A combo box over a setting: choosing a point sets the property.</summary>
  public class ComboOption<TValue>
  {
    public ComboOption(string text, IProperty<TValue> property, IList<RadioOptionPoint> points)
    {
      Text = text;
      Property = property;
      Points = points;
    }

    public string Text { get; private set; }
    public IProperty<TValue> Property { get; private set; }
    public IList<RadioOptionPoint> Points { get; private set; }
  }
}

namespace JetBrains.Application.UI.Options.OptionPages
{
  public abstract class WebProxySettingsPageBase : OptionsPageBase
  {
    public const string PageId = "WebProxySettings";

    protected WebProxySettingsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}

namespace JetBrains.UI.SrcView.OptionPages.ActivityTracking
{
  public abstract class ProductFeedbackPageBase : OptionsPageBase
  {
    public const string PageId = "ProductFeedback";

    protected ProductFeedbackPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}

namespace JetBrains.dotCover.Presentation.Infrastructure.Options
{
  public abstract class SharedGeneralOptionsPageBase : OptionsPageBase
  {
    protected SharedGeneralOptionsPageBase(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, ProductConfigurations productConfigurations)
      : base(lifetime, optionsSettingsSmartContext)
    {
    }
  }
}

namespace JetBrains.UI.Icons
{
  public class IconId
  {
  }

  public interface IIconsForIconThemeSelectionSample
  {
    IEnumerable<IconId> SampleIcons { get; }
  }
}

namespace JetBrains.UI.Icons.CompiledIcons
{
  public abstract class CompiledIconClass
  {
  }

  public class CompiledIconId : IconId
  {
    public CompiledIconId(string resourcePath, int index, string name)
    {
    }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class CompiledIconClassAttribute : Attribute
  {
    public CompiledIconClassAttribute(string resourcePath, int index, string name)
    {
    }
  }
}

namespace JetBrains.Application.Src.UI.Icons
{
  public static class UsageStatisticsThemedIcons
  {
    public sealed class ProductUsagePage : JetBrains.UI.Icons.CompiledIcons.CompiledIconClass
    {
    }
  }
}

namespace JetBrains.Application.UI.Options.Options.ThemedIcons
{
  public static class OptionsThemedIcons
  {
    public sealed class ConnectionSettings : JetBrains.UI.Icons.CompiledIcons.CompiledIconClass
    {
    }
  }
}

namespace JetBrains.Application.Icons
{
  public enum GenericIconThemeAspect
  {
    Color,
    Gray,
    GrayDark
  }

  public class IconTheme
  {
    private IconTheme(GenericIconThemeAspect aspect)
    {
      Aspect = aspect;
    }

    public GenericIconThemeAspect Aspect { get; private set; }

    public static IconTheme FromSingleAspect(GenericIconThemeAspect aspect)
    {
      return new IconTheme(aspect);
    }
  }
}

namespace JetBrains.Application.Icons.Settings
{
  public enum IconThemeSelection
  {
    Automatic,
    Color,
    Gray,
    GrayDark
  }
}

namespace JetBrains.Application.UI.Icons.Settings
{
  public class ThemedIconSettings
  {
    public IconThemeSelection IconThemeSelection { get; set; }
  }
}

namespace JetBrains.Application.UI.Icons
{
  public interface IThemedIconThemeOracle
  {
  }

  public static class ThemedIconManager
  {
    public class IconIdOwnersMap
    {
    }
  }
}

namespace JetBrains.Application.UI.UIAutomation
{
  /// <summary>The preview of sample icons in the theme it is given.</summary>
  public class ThemedIconsPreviewAutomation
  {
    public ThemedIconsPreviewAutomation(Lifetime lifetime, IThreading threading, ThemedIconManager.IconIdOwnersMap iconIdOwners,
      IViewable<IThemedIconThemeOracle> themeOracles, IProperty<IconTheme> theme, IEnumerable<IconId> samples, ILogger logger)
    {
      Theme = theme;
    }

    public IProperty<IconTheme> Theme { get; private set; }
  }

  /// <summary>Holds a control of either UI toolkit.</summary>
  public class EitherControl
  {
    public EitherControl(object control)
    {
      Control = control;
    }

    public object Control { get; private set; }
  }
}

namespace JetBrains.UI.Updates
{
  [JetBrains.Application.ShellComponent]
  public class UpdatesManager
  {
  }

  public class UpdatesPageComponent
  {
    public UpdatesPageComponent(Lifetime lifetime, IOptionPagesList optionPagesList, UpdatesManager updatesManager)
    {
      IsEnabled = new Property<bool>(lifetime, "UpdatesPageComponent.IsEnabled", true);
    }

    public IProperty<bool> IsEnabled { get; private set; }
  }
}
