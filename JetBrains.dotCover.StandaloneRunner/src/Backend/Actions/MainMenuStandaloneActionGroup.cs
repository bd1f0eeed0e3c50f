/*
 * Builds the standalone runner's main menu out of action groups: the top group is exposed by a
 * string id, and File, Help and, when the internal toolkit zone is active, Internal sit inside it.
 * Every constructor body is empty, because the action system reads each constructor's parameter
 * list as that group's children, in declared order, with Separator parameters splitting the items.
 */
using JetBrains.Application.BuildScript.Application.Zones;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.StdApplicationUI.About;
using JetBrains.Application.UI.ActionSystem.Actions;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.Actions;
using JetBrains.dotCover.Presentation.InternalToolkit;
using JetBrains.dotCover.Presentation.Infrastructure.Actions.Interface.Groups;
using JetBrains.dotCover.StandaloneRunner.Backend.Components;
using JetBrains.UI.ActionSystem.Actions;
using JetBrains.UI.StdApplicationUI;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Actions
{
  [ActionGroup(Id, default(ActionGroupInsertStyles))]
  internal class MainMenuStandaloneActionGroup : IAction
  {
    /// <summary>
    /// Returned by StandaloneRunnerTrait.MainMenuActionID, which is how the application finds this
    /// group as its main menu.
    /// </summary>
    public const string Id = "DotCover.MainMenuStandalone";

    public MainMenuStandaloneActionGroup(
      FileStandaloneActionGroup fileStandaloneActionGroup,
      HelpStandaloneActionGroup helpStandaloneActionGroup)
    {
    }
  }

  [ActionGroup(ActionGroupInsertStyles.InMainActionGroup, Text = "&File", Id = 8955)]
  internal class FileStandaloneActionGroup : IAction
  {
    /// <summary>
    /// Items run from coverage providers, through options and settings layers, to Exit, split into
    /// three blocks by the two separators.
    /// </summary>
    public FileStandaloneActionGroup(
      CoverageProviderActionGroup coverageProviderActionGroup,
      Separator separator,
      ShowOptionsAction showOptionsAction,
      ShowSettingsLayersDialogAction showSettingsLayersDialogAction,
      Separator separator2,
      ExitApplicationAction exitApplicationAction)
    {
    }
  }

  [ActionGroup(ActionGroupInsertStyles.InMainActionGroup, Text = "&Help", Id = 4658)]
  internal class HelpStandaloneActionGroup : IAction
  {
    public HelpStandaloneActionGroup(
      ShowHelpAction showHelpAction,
      Separator separator,
      ShowEnterLicenseAction showEnterLicenseAction,
      ProductPageAction productPageAction,
      SubmitFeedbackAction submitFeedbackAction,
      Separator separator2,
      ShowLogAction showLogAction,
      OpenExceptionReporterAction openExceptionReporterAction,
      Separator separator3,
      AboutBoxAction aboutBoxAction)
    {
    }
  }

  /// <summary>
  /// The zone marker leaves this group out unless IDotCoverInternalToolkitZone is active, and
  /// IInsertLast places it after the groups listed by MainMenuStandaloneActionGroup's constructor.
  /// </summary>
  [ActionGroup(ActionGroupInsertStyles.InMainActionGroup, Text = "&Internal", Id = 9359)]
  [ZoneMarker(typeof (IDotCoverInternalToolkitZone))]
  internal class InternalStandaloneActionGroup : IAction, IInsertLast<MainMenuStandaloneActionGroup>
  {
    public InternalStandaloneActionGroup(InternalActionGroup internalActionGroup)
    {
    }
  }
}
