/*
 * Returns no group id generator for any run, so VanillaMsTestControlKindProvider declines coverage
 * for MSTest runs when given this factory.
 */
using JetBrains.ProjectModel;
using JetBrains.ReSharper.UnitTestFramework.Launch;

namespace JetBrains.Common.UnitTesting.ControlKindProviders.ControlKindProviders.VanillaMsTests
{
  [SolutionComponent]
  public class NullGroupIdGeneratorFactory : IGroupIdGeneratorFactory
  {
    public IGroupIdGenerator TryCreate(IUnitTestRun run)
    {
      return null;
    }
  }
}
