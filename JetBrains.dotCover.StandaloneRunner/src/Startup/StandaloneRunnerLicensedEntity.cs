/*
 * Licensed entity for the standalone runner, registered as an environment component. The product
 * GUID is computed once in the constructor from the application package that contains this
 * assembly. Evaluation mode is None, and one fixed signature is offered.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using JetBrains.Application.Environment;
using JetBrains.Application.License2;
using JetBrains.dotCover.Resources;
using JetBrains.Util;

namespace JetBrains.dotCover.StandaloneRunner.Startup
{
  [EnvironmentComponent]
  internal class StandaloneRunnerLicensedEntity : DotCoverLicensedEntity
  {
    private readonly string myProductGuid;

    public StandaloneRunnerLicensedEntity([NotNull] ApplicationPackages applicationPackages,
      [NotNull] ILogger logger) : base(false)
    {
      if (applicationPackages == null)
        throw new ArgumentNullException("applicationPackages");
      if (logger == null)
        throw new ArgumentNullException("logger");

      // Package lookup failures are reported through the logger as algorithm errors instead of
      // being thrown here.
      myProductGuid = CreateProductGuid(
        applicationPackages.FindPackageWithAssembly(GetType().Assembly, OnError.LogAlgorithmError(logger)));
    }

    public override string ProductGuid
    {
      get { return myProductGuid; }
    }

    public override EvaluationUsageMode Mode
    {
      get { return EvaluationUsageMode.None; }
    }

    public override IEnumerable<string> Signatures
    {
      get
      {
        // Returns a new one-element array on each call.
        return new[] { "Kpep1BB3JqmEbWpfpbBxN9YmdGGnL6/8" };
      }
    }
  }
}
