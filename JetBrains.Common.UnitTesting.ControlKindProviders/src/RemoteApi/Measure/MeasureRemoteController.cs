/*
 * Listens over TCP for profiled processes and drives all of them from one shared command state.
 * The public command methods only replace that state. Each incoming connection is accepted or
 * declined in AcceptInternal based on the current command. When a process reports Ready, OnReady
 * subscribes it to later state changes for as long as its own lifetime lasts, turning each command
 * into a start, a stop mode or a kill of its process tree. The state, the profile map and these
 * callbacks are all guarded by one lock. Ending the caller's lifetime broadcasts a final
 * stop-and-save and then closes the listener.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using JetBrains.DataFlow;
using JetBrains.Profiler.Windows.RemoteApi;
using JetBrains.Util;
using JetBrains.Util.Logging;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure
{
    public class MeasureRemoteController : IMeasureRemoteController, IRemoteProfileCallbacks
    {
        /// <summary>
        /// Commands shared by every connected process. StopSaveTerminate is set only by the
        /// shutdown action in the constructor, and SetState never replaces it.
        /// </summary>
        private enum Command
        {
            Measure,
            StopSave,
            StopDrop,
            StopContinue,
            KillAll,
            StopSaveTerminate
        }

        /// <summary>
        /// Immutable command plus optional group name. For example, ToString gives "Measure: A" for
        /// group A, and only "Measure" when there is no group.
        /// </summary>
        private class ControllerState
        {
            public Command Command { get; private set; }
            public string GroupName { get; private set; }

            public ControllerState(Command command, string groupName = null)
            {
                Command = command;
                GroupName = groupName;
            }

            public override string ToString()
            {
                var builder = new StringBuilder(Command.ToString());
                if (!string.IsNullOrEmpty(GroupName))
                    builder.AppendFormat(": {0}", GroupName);

                return builder.ToString();
            }
        }

        /// <summary>
        /// Guards reads and writes of myState and myProfileLifetimes. It is taken by SetState,
        /// AcceptInternal, OnReady, OnTerminating and the shutdown action.
        /// </summary>
        private readonly object myLock = new object();
        /// <summary>
        /// Internal lifetime that owns the listener close and the state property. It is also the
        /// parent of each profile lifetime, so terminating it ends every profile subscription.
        /// </summary>
        private readonly LifetimeDefinition myLifetimeDef;
        private readonly Action<AlertArgs> myOnLogAlert;
        private readonly IProperty<ControllerState> myState;
        /// <summary>
        /// Keyed by reference identity, so each profile object gets its own entry whatever its
        /// Equals does.
        /// </summary>
        private readonly IDictionary<IMeasureCoreRemoteProfile, LifetimeDefinition> myProfileLifetimes = new Dictionary<IMeasureCoreRemoteProfile, LifetimeDefinition>(ReferenceEqualityComparer<ICoreRemoteProfile>.Default);

        private readonly ILogger myLogger;
        /// <summary>
        /// Suffix that gives each instance its own logger name, for example
        /// "MeasureRemoteController0" for the first instance and "MeasureRemoteController1" for the
        /// next.
        /// </summary>
        private static long ourInstanceCounter = 0;

        /// <summary>
        /// The initial state is Measure with startImmediatelyGroup when startImmediately is true,
        /// so processes that connect before any call start measuring at once. Otherwise the initial
        /// state is StopDrop.
        /// </summary>
        public MeasureRemoteController(Lifetime lifetime, Action<AlertArgs> onLogAlert = null, bool startImmediately = false, string startImmediatelyGroup = null)
        {
            myLogger = Logger.GetLogger("MeasureRemoteController" + ourInstanceCounter++);
            myOnLogAlert = onLogAlert;

            var remoteProfile = RemoteProfileFactory.Create(RemoteProfileMode.Tcp, this);

            // Endpoint of the TCP listener as text, kept so it can be handed to processes that
            // should connect here.
            ConnectionString = remoteProfile.EndPoint.ToString();
            myLogger.Verbose("Started listening on: " + ConnectionString);

            myLifetimeDef = Lifetimes.Define();
            // The listener is closed when myLifetimeDef terminates, which happens both on normal
            // shutdown and in the catch below.
            myLifetimeDef.Lifetime.AddAction(
                () =>
                    {
                        remoteProfile.Close();
                        myLogger.Verbose("Finished");
                    });

            // If state setup throws, the catch terminates the internal lifetime so the listener is
            // closed before the exception is rethrown.
            try
            {
                var defaultState = startImmediately
                                       ? new ControllerState(Command.Measure, startImmediatelyGroup)
                                       : new ControllerState(Command.StopDrop);
                myState = new Property<ControllerState>(myLifetimeDef.Lifetime, "MeasureRemoteController.State", defaultState);
                myState.LogChanges(myLifetimeDef.Lifetime, myLogger);

                // Under the lock, StopSaveTerminate is set first so that subscribed profiles stop
                // and save, and only then are their subscriptions ended by terminating the
                // internal lifetime. If KillAll is already set, SetState drops StopSaveTerminate
                // and only the termination happens.
                lifetime.AddAction(
                    () =>
                        {
                            lock (myLock)
                            {
                                SetState(new ControllerState(Command.StopSaveTerminate));
                                myLifetimeDef.Terminate();
                            }
                        });
            }
            catch (Exception e)
            {
                myLogger.LogExceptionSilently(e);

                myLifetimeDef.Terminate();
                throw;
            }
        }

        public string ConnectionString { get; private set; }

        /// <summary>
        /// Each public command only calls SetState. Ready processes receive the command through
        /// their subscriptions, and processes that connect later receive it through AcceptInternal.
        /// </summary>
        public void Measure(string groupName = null)
        {
            SetState(new ControllerState(Command.Measure, groupName));
        }

        public void StopDropSnapshot()
        {
            SetState(new ControllerState(Command.StopDrop));
        }

        public void StopSaveSnapshot()
        {
            SetState(new ControllerState(Command.StopSave));
        }

        public void StopContinueSnapshot()
        {
            SetState(new ControllerState(Command.StopContinue));
        }

        public void KillAll()
        {
            SetState(new ControllerState(Command.KillAll));
        }

        /// <summary>
        /// The decision itself comes from AcceptInternal. The connection details are built and
        /// logged only when verbose logging is enabled.
        /// </summary>
        public bool Accept(IAcceptParameters parameters)
        {
            var returnValue = AcceptInternal(parameters);

            if (myLogger.IsVersboseEnabled())
            {
                var builder = new StringBuilder();
                builder.AppendLine("Incoming connection {0}:", returnValue ? "accepted" : "declined");

                builder.AppendLine("Process id: " + parameters.ConnectionInfo.ProcessId);
                builder.AppendLine("Architecture: " + parameters.ConnectionInfo.Architecture);
                builder.AppendLine("Core guid: " + parameters.ConnectionInfo.CoreGuid);
                builder.AppendLine("Command line: " + parameters.ConnectionInfo.CommandLine);
                builder.AppendLine("Is first process: " + parameters.ConnectionInfo.IsFirstProcess);
                builder.AppendLine("Profile info: " + parameters.ConnectionInfo.ProfileInfo);
                builder.AppendLine("Runtime version interface: " + parameters.ConnectionInfo.RuntimeVersion.Interface);
                builder.AppendLine("Runtime version type: " + parameters.ConnectionInfo.RuntimeVersion.Type);
                builder.AppendLine("Runtime version version: " + parameters.ConnectionInfo.RuntimeVersion.Version);

                myLogger.Verbose(builder.ToString());
            }

            return returnValue;
        }

        /// <summary>
        /// Parameters that are not measure parameters are declined. Measure asks the process to
        /// start immediately with the group, and KillAll kills the process tree; both then jump to
        /// the shared accept. StopSaveTerminate declines, and the three plain stop commands accept
        /// without starting the process.
        /// </summary>
        private bool AcceptInternal(IAcceptParameters parameters)
        {
            var p = parameters as IMeasureAcceptParameters;
            if (p == null)
                return false;

            lock (myLock)
            {
                var state = myState.Value;
                switch (state.Command)
                {
                    case Command.Measure:
                        p.SetStartImmediately(state.GroupName);
                        goto case Command.StopSave;

                    case Command.KillAll:
                        // The connection is still accepted after the kill attempt, because control
                        // jumps to the StopSave case.
                        Kill(p.ConnectionInfo);
                        goto case Command.StopSave;

                    case Command.StopSaveTerminate:
                        return false;

                    case Command.StopSave:
                    case Command.StopDrop:
                    case Command.StopContinue:
                        return true;

                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public void StateChanged(CoreRemoteProfileState state, ICoreRemoteProfile profile)
        {
            // This cast throws if the profile is not a measure profile. Only Ready and Terminating
            // change any state; Initializing and Unsupported are only logged.
            var p = (IMeasureCoreRemoteProfile) profile;
            switch (state)
            {
                case CoreRemoteProfileState.Initializing:
                    myLogger.Verbose("Process {0} is initializing", profile.ConnectionInfo.ProcessId);
                    break;

                case CoreRemoteProfileState.Ready:
                    myLogger.Verbose("Process {0} is ready", profile.ConnectionInfo.ProcessId);
                    OnReady(p);
                    break;

                case CoreRemoteProfileState.Unsupported:
                    myLogger.Verbose("Process {0} is unsupported", profile.ConnectionInfo.ProcessId);
                    break;

                case CoreRemoteProfileState.Terminating:
                    myLogger.Verbose("Process {0} is terminating", profile.ConnectionInfo.ProcessId);
                    OnTerminating(p);
                    break;

                default:
                    throw new ArgumentOutOfRangeException("state", state, null);
            }
        }

        public void Alert(AlertArgs alertArgs, ICoreRemoteProfile affectedCoreProfile)
        {
            if (myOnLogAlert != null)
                myOnLogAlert(alertArgs);
        }

        /// <summary>
        /// Once KillAll or StopSaveTerminate is set, every later command is dropped. For example,
        /// calling KillAll and then Measure leaves the state at KillAll.
        /// </summary>
        private void SetState(ControllerState newState)
        {
            lock (myLock)
            {
                if (myState.Value.Command == Command.StopSaveTerminate)
                    return;

                if (myState.Value.Command == Command.KillAll)
                    return; // Ignore

                myState.SetValue(newState);
            }
        }

        /// <summary>
        /// Kills the process and its process tree by id. Any failure, such as GetProcessById
        /// throwing for a process that has already exited, is logged and sent to the alert callback
        /// instead of being thrown, so callers holding the lock can carry on.
        /// </summary>
        private void Kill(RemoteConnectionInfo info)
        {
            try
            {
                myLogger.Verbose("Killing process tree: " + info.ProcessId);
                var process = Process.GetProcessById((int) info.ProcessId);
                process.KillTree(null);
            }
            catch (Exception e)
            {
                myLogger.LogExceptionSilently(e);
                if (myOnLogAlert != null)
                    myOnLogAlert(new AlertArgs(e));
            }
        }

        /// <summary>
        /// Terminating the profile's lifetime removes its map entry and ends its state
        /// subscription. A profile that was never registered, because it became ready during a
        /// terminal state, has no entry and is ignored.
        /// </summary>
        private void OnTerminating(IMeasureCoreRemoteProfile profile)
        {
            lock (myLock)
            {
                LifetimeDefinition profileLifetimeDef;
                if (myProfileLifetimes.TryGetValue(profile, out profileLifetimeDef))
                {
                    profileLifetimeDef.Terminate();
                }
            }
        }

        /// <summary>
        /// In terminal states no subscription is made: after StopSaveTerminate the profile is left
        /// alone, and after KillAll its process is killed. Any other state registers the profile
        /// and subscribes it to later commands.
        /// </summary>
        private void OnReady(IMeasureCoreRemoteProfile profile)
        {
            lock (myLock)
            {
                if (myState.Value.Command == Command.StopSaveTerminate)
                    return;

                if (myState.Value.Command == Command.KillAll)
                {
                    Kill(profile.ConnectionInfo);
                    return;
                }

                // A child of the internal lifetime, so controller shutdown also ends this
                // profile's subscription and removes its entry.
                var profileLifetimeDef = Lifetimes.Define(myLifetimeDef);
                myProfileLifetimes.Add(profile, profileLifetimeDef);
                // Removal on termination keeps myProfileLifetimes limited to profiles that are
                // still live.
                profileLifetimeDef.Lifetime.AddAction(() => myProfileLifetimes.Remove(profile));

                // Each new command is mapped as follows: Measure starts with the group, StopSave
                // and StopSaveTerminate stop and save, StopDrop stops and unloads, StopContinue
                // stops and continues, and KillAll kills the process tree.
                myState.Change.Advise_HasNew(profileLifetimeDef.Lifetime,
                                             args =>
                                                 {
                                                     try
                                                     {
                                                         switch (args.New.Command)
                                                         {
                                                             case Command.Measure:
                                                                 profile.Start(args.New.GroupName);
                                                                 break;

                                                             case Command.StopSave:
                                                             case Command.StopSaveTerminate:
                                                                 profile.Stop(MeasureStopMode.StopAndSave);
                                                                 break;

                                                             case Command.StopDrop:
                                                                 profile.Stop(MeasureStopMode.StopAndUnload);
                                                                 break;

                                                             case Command.KillAll:
                                                                 Kill(profile.ConnectionInfo);
                                                                 break;

                                                             case Command.StopContinue:
                                                                 profile.Stop(MeasureStopMode.StopAndContinue);
                                                                 break;

                                                             default:
                                                                 throw new ArgumentOutOfRangeException();
                                                         }
                                                     }
                                                     catch (InvalidOperationException) // Profiler is disposed
                                                     {
                                                     }
                                                 }
                    );
            }
        }
    }
}
