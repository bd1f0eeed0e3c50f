/*
 * Environment component deriving from ApplyCommandLineKeysToLogger that passes null to the base
 * constructor.
 */
using JetBrains.Application.Environment;
using JetBrains.Application.Shell;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [EnvironmentComponent]
  internal class MockApplyCommandLineKeysToLogger : ApplyCommandLineKeysToLogger
  {
    public MockApplyCommandLineKeysToLogger() : base(null) {}
  }
}
