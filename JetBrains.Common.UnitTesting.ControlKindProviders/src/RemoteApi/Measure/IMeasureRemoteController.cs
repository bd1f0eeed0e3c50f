/*
 * Commands for profiled processes: measure under an optional group, stop while dropping, saving or
 * continuing the snapshot, or kill all.
 */
namespace JetBrains.Common.UnitTesting.ControlKindProviders.RemoteApi.Measure
{
    public interface IMeasureRemoteController
    {
        void Measure(string groupName = null);
        void StopDropSnapshot();
        void StopSaveSnapshot();
        void StopContinueSnapshot();
        void KillAll();
    }
}
