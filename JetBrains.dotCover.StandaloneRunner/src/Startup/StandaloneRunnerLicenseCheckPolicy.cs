/*
 * License policy hiding the standalone one. Both showing the license dialog and shutting the shell
 * down happen exactly when no allowed entity in the check result is a
 * StandaloneRunnerLicensedEntity.
 */
using System.Linq;
using JetBrains.Application;
using JetBrains.Application.Components;
using JetBrains.Application.License2;
using JetBrains.Application.UI.License.License2;
using JetBrains.Standalone.Shell.License;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [ShellComponent]
  internal class StandaloneRunnerLicenseCheckPolicy : ILicenseCheckPolicy, IHideImplementation<StandaloneLicenseCheckPolicy>
  {
    public bool DoShowLicenseDialog( LicenseViewModel model )
    {
      return !IsDotCoverLicensed( model );
    }

    public bool DoShutdownShell( LicenseViewModel model )
    {
      return !IsDotCoverLicensed( model );
    }

    private static bool IsDotCoverLicensed( ILicenseCheckResult licenseCheckResult )
    {
      // Reads the allowed entities at call time; an empty set counts as not licensed.
      return licenseCheckResult.AllowedEntities.Value.Any( entity => entity is StandaloneRunnerLicensedEntity );
    }
  }
}
