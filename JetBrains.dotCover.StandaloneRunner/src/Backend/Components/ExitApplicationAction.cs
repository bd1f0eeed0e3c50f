/*
 * Menu action that ends the application by filing an Ok shutdown request with the shell.
 */
using JetBrains.Application.DataContext;
using JetBrains.Application.Environment;
using JetBrains.Application.UI.Actions;
using JetBrains.Application.UI.ActionsRevised.Menu;
using JetBrains.Application.UI.ActionSystem.ActionsRevised.Menu;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [Action("DotCoverExitApplication", "E&xit", Id = 249)]
  internal class ExitApplicationAction : IExecutableAction, IAction
  {
    /// <summary>
    /// Returning true marks the action as available in every context, and the presentation is left
    /// as declared.
    /// </summary>
    public bool Update(IDataContext context, ActionPresentation presentation, DelegateUpdate nextUpdate)
    {
      return true;
    }

    /// <summary>
    /// The next handler in the chain is not invoked.
    /// </summary>
    public void Execute(IDataContext context, DelegateExecute nextExecute)
    {
      context.GetComponent<ApplicationShutdownRequests>().ShutdownRequested(ApplicationShutdownRequests.ShutdownErrorStatus.Ok);
    }
  }
}
