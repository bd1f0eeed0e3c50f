/*
 * Factory that may build a group id generator for a unit test run, or return null.
 */
using JetBrains.Annotations;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
    public interface IGroupIdGeneratorFactory
    {
        [CanBeNull]
        IGroupIdGenerator TryCreate(IUnitTestRun run);
    }
}
