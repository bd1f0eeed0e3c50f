/*
 * Environment component for host product info; the constructor forwards lifetime, host info,
 * application packages and logger to DotCoverHostProductInfo and adds nothing.
 */
using JetBrains.Annotations;
using JetBrains.Application.BuildScript.Application;
using JetBrains.Application.Environment;
using JetBrains.DataFlow;
using JetBrains.dotCover.Resources;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [EnvironmentComponent]
  internal class StandaloneRunnerHostProductInfo : DotCoverHostProductInfo
  {
    public StandaloneRunnerHostProductInfo(Lifetime lifetime, HostInfo hostInfo, ApplicationPackages applicationPackages, ILogger logger) : base(lifetime, hostInfo, applicationPackages, logger)
    {
    }
  }
}
