/*
 * Registers the standard updates options page for the runner but switches it off at once.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.UI.Options;
using JetBrains.DataFlow;
using JetBrains.UI.Updates;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerUpdatesPageComponent : UpdatesPageComponent
  {
    public StandaloneRunnerUpdatesPageComponent([NotNull] Lifetime lifetime, [NotNull] IOptionPagesList optionPagesList, [NotNull] UpdatesManager updatesManager)
      : base(lifetime, optionPagesList, updatesManager)
    {
      // Clearing IsEnabled right after the base constructor leaves the page registered yet
      // disabled.
      IsEnabled.SetValue(false);
    }
  }
}
