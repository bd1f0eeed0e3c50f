/*
 * Describes the standalone application to the shell: the main menu comes from
 * MainMenuStandaloneActionGroup, while command-line help and a main toolbar are left null.
 */
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.BuildScript.Application;
using JetBrains.dotCover.StandaloneRunner.Backend.Actions;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerTrait : IStandaloneApplicationTrait, IApplicationTrait
  {
    public RichText CommandLineHelpText
    {
      get
      {
        return null;
      }
    }

    public string MainMenuActionID
    {
      get
      {
        return MainMenuStandaloneActionGroup.Id;
      }
    }

    public string MainToolbarActionID
    {
      get
      {
        return null;
      }
    }

    /// <summary>
    /// Reports the Nothing flag, requesting no single-instance behaviour.
    /// </summary>
    public SingleInstanceStandaloneProductBehaviorFlags SingleInstanceBehavior
    {
      get
      {
        return SingleInstanceStandaloneProductBehaviorFlags.Nothing;
      }
    }
  }
}
