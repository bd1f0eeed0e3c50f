// Stand-in for the host platform's action system: action and group attributes, the platform's own
// actions and groups (empty), and an action manager that builds the main menu from the loaded
// action types and executes an action by its id.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.UI.ActionsRevised.Menu;

namespace JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu
{
  public interface IAction
  {
  }

  /// <summary>The group that implements this is appended to the group G.</summary>
  public interface IInsertLast<G>
  {
  }

  public enum ActionGroupInsertStyles
  {
    Standard,
    InMainActionGroup
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ActionGroupAttribute : Attribute
  {
    public ActionGroupAttribute(ActionGroupInsertStyles insertStyles)
    {
    }

    public ActionGroupAttribute(string actionId, ActionGroupInsertStyles insertStyles)
    {
      ActionId = actionId;
    }

    public string ActionId { get; private set; }
    public string Text { get; set; }
    public int Id { get; set; }
  }

  [AttributeUsage(AttributeTargets.Class)]
  public class ActionAttribute : Attribute
  {
    public ActionAttribute(string actionId, string text)
    {
      ActionId = actionId;
      Text = text;
    }

    public string ActionId { get; private set; }
    public string Text { get; private set; }
    public int Id { get; set; }
  }

  /// <summary>One entry of a built menu: an action, a group with its children, or a separator.</summary>
  public class ActionMenuItem
  {
    public ActionMenuItem(Type type, string text, IList<ActionMenuItem> children)
    {
      Type = type;
      Text = text;
      Children = children;
    }

    public Type Type { get; private set; }
    public string Text { get; private set; }
    public IList<ActionMenuItem> Children { get; private set; }
  }

  [ShellComponent]
  public class ActionManager
  {
    private readonly ShellPartCatalogSet myCatalog;
    private readonly IDataContext myDataContext;

    public ActionManager(ShellPartCatalogSet catalog, IApplicationTrait trait, IDataContext dataContext)
    {
      myCatalog = catalog;
      myDataContext = dataContext;
      var mainMenu = catalog.Types.FirstOrDefault(type => GetActionId(type) == trait.MainMenuActionID);
      MainMenu = mainMenu == null ? null : Build(mainMenu);
    }

    public ActionMenuItem MainMenu { get; private set; }

    /// <summary>Updates the action, then executes it when the update allows.</summary>
    public void ExecuteAction(string actionId)
    {
      var type = myCatalog.Types.First(t => GetActionId(t) == actionId);
      var action = (IExecutableAction) Activator.CreateInstance(type, true);
      if (action.Update(myDataContext, new ActionPresentation(), null))
        action.Execute(myDataContext, null);
    }

    private ActionMenuItem Build(Type type)
    {
      var group = type.GetCustomAttribute<ActionGroupAttribute>();
      if (group == null)
      {
        var action = type.GetCustomAttribute<ActionAttribute>();
        return new ActionMenuItem(type, action == null ? null : action.Text, new List<ActionMenuItem>());
      }
      var children = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        .Single().GetParameters().Select(parameter => parameter.ParameterType)
        .Concat(myCatalog.Types.Where(t => typeof(IInsertLast<>).MakeGenericType(type).IsAssignableFrom(t)));
      return new ActionMenuItem(type, group.Text, children.Select(Build).ToList());
    }

    private static string GetActionId(Type type)
    {
      var group = type.GetCustomAttribute<ActionGroupAttribute>();
      if (group != null) return group.ActionId;
      var action = type.GetCustomAttribute<ActionAttribute>();
      return action == null ? null : action.ActionId;
    }
  }
}

namespace JetBrains.Application.UI.ActionsRevised.Menu
{
  public class ActionPresentation
  {
  }

  public delegate bool DelegateUpdate();

  public delegate void DelegateExecute();

  public interface IExecutableAction : UI.ActionSystem.ActionsRevised.Menu.IAction
  {
    bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate);
    void Execute(IDataContext context, DelegateExecute nextExecute);
  }
}

namespace JetBrains.Application.UI.Actions
{
  public class Separator : UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.Application.UI.Options.Actions
{
  public class ShowOptionsAction : UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.Application.UI.Options
{
  public class ShowSettingsLayersDialogAction : UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.Application.StdApplicationUI.About
{
  public class AboutBoxAction : UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.Application.UI.ActionSystem.Actions
{
  public class ShowEnterLicenseAction : ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.UI.ActionSystem.Actions
{
  public class ShowLogAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }

  public class OpenExceptionReporterAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}

namespace JetBrains.UI.StdApplicationUI
{
  public class ShowHelpAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }

  public class ProductPageAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }

  public class SubmitFeedbackAction : JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu.IAction
  {
  }
}
