/*
 * Hosts workspace presentations as document windows in the tab-well docking manager and tracks
 * which workspace belongs to the active window. ShowWorkspaceToolWindow builds each window under a
 * child lifetime of the component's lifetime. It registers the window in a map keyed by window and
 * ends that lifetime when the window frame closes. ActiveWorkspaceId is fed from the docking
 * manager's active window through that map, so its value follows whichever mapped document window
 * has focus.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.Threading;
using JetBrains.Application.UI.Components;
using JetBrains.Application.UI.UIAutomation;
using JetBrains.DataFlow;
using JetBrains.dotCover.Presentation.SnapshotCore.Presenters.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Services.Interface;
using JetBrains.dotCover.Presentation.SnapshotCore.Views.Interface;
using JetBrains.dotCover.Workspace;
using JetBrains.Standalone.TabWell.StdApplicationUI.Docking;
using JetBrains.Util;
using JetBrains.Util.Threading.Tasks;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Components
{
  [ShellComponent]
  internal class StandaloneRunnerWorkspaceToolWindowManager : IWorkspaceToolWindowManager, IHideImplementation<FakeWorkspaceToolWindowManager>
  {
    private readonly ITabWellDockingManager myDockingManager;
    private readonly IUIApplication myUIApplication;
    private readonly Lifetime myLifetime;
    /// <summary>
    /// Keyed by document window; entries are added in ShowWorkspaceToolWindow against each window's
    /// lifetime and read whenever the active window changes.
    /// </summary>
    private readonly IDictionary<FramedWindowBase, WorkspaceId> myWorkspaceIdsMap = new Dictionary<FramedWindowBase, WorkspaceId>();

    public StandaloneRunnerWorkspaceToolWindowManager(
      [NotNull] Lifetime lifetime,
      [NotNull] ITabWellDockingManager dockingManager,
      [NotNull] IUIApplication uiApplication)
    {
      if (lifetime == null)
        throw new ArgumentNullException("lifetime");
      if (dockingManager == null)
        throw new ArgumentNullException("dockingManager");
      if (uiApplication == null)
        throw new ArgumentNullException("uiApplication");

      myLifetime = lifetime;
      myDockingManager = dockingManager;
      myUIApplication = uiApplication;

      ActiveWorkspaceId = new Property<WorkspaceId>(lifetime, "StandaloneRunnerWorkspaceToolWindowManager.ActiveWorkspaceId");
      // A null active window yields a null workspace id; otherwise the id is looked up in the
      // window map.
      myDockingManager.ActiveWindow.FlowInto(lifetime, ActiveWorkspaceId, window => window != null ? myWorkspaceIdsMap.GetValueSafe(window) : null);
    }

    public void ShowWorkspaceToolWindow(WorkspaceId workspaceId,
      Func<Lifetime, IWorkspacePresentation> createContent)
    {
      // The body runs now, or is queued by the reentrancy guard at default priority when it cannot
      // run in the current context.
      myUIApplication.ShellLocks.ReentrancyGuard.ExecuteOrQueue("StandaloneRunnerWorkspaceToolWindowManager.ShowWorkspaceToolWindow", () =>
      {
        // This child lifetime bounds the presentation, the window, both subscriptions and the map
        // entry, and also ends if the component's lifetime ends.
        var lifetimeDefinition = Lifetimes.Define(myLifetime);
        var presentation = createContent(lifetimeDefinition.Lifetime);
        var presenter = presentation.GetComponent<IWorkspacePresenter>();
        var view = presentation.GetComponent<IWorkspaceView>();
        var documentWindow = myDockingManager.CreateDocumentWindow(lifetimeDefinition.Lifetime, presenter.PresentableName);
        // Keeps the window title equal to the presenter's name after the initial value passed at
        // creation.
        presenter.PresentableNameChanged.Advise(lifetimeDefinition.Lifetime,
          () => { documentWindow.Title = presenter.PresentableName; });
        documentWindow.Content = new EitherControl(view.Control);
        // Registered before Activate so that the active-window flow into ActiveWorkspaceId finds
        // this window's id when it becomes active.
        myWorkspaceIdsMap.Add(lifetimeDefinition.Lifetime, documentWindow, workspaceId);
        documentWindow.Activate();
        documentWindow.Frame.Closed.Advise(lifetimeDefinition.Lifetime, () =>
        {
          // The presenter is told first, while its subscriptions and view still live; terminating
          // the lifetime then tears down everything created above.
          presenter.OnBeforeClosed();
          lifetimeDefinition.Terminate();
        });
      }, default(TaskPriority));
    }

    public IProperty<WorkspaceId> ActiveWorkspaceId { get; private set; }
  }
}
