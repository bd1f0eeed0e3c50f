/*
 * Maps an id to a group id and also exposes a default group id.
 */
using JetBrains.Annotations;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
    public interface IGroupIdGenerator
    {
        string GenerateGroupId(string id);

        string DefaultGroupId { get; }
    }
}
