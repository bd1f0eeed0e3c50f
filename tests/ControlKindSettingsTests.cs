using System;
using JetBrains.Common.UnitTesting.ControlKindProviders;
using JetBrains.Profiler.Configuration.Options;
using Xunit;

namespace Tests
{
  public class ControlKindSettingsTests
  {
    [Fact]
    public void ApiExplicitNeedsAnEndPointAndEqualityIsByKindAndEndPoint()
    {
      Assert.Throws<ArgumentException>(() => new ControlKindSettings(ControlKind.ApiExplicit));
      Assert.Throws<ArgumentException>(() => new ControlKindSettings(ControlKind.ApiExplicit, ""));

      var settings = new ControlKindSettings(ControlKind.ApiExplicit, "127.0.0.1:5000");
      Assert.Equal(settings, new ControlKindSettings(ControlKind.ApiExplicit, "127.0.0.1:5000"));
      Assert.Equal(settings.GetHashCode(), new ControlKindSettings(ControlKind.ApiExplicit, "127.0.0.1:5000").GetHashCode());
      Assert.NotEqual(settings, new ControlKindSettings(ControlKind.ApiExplicit, "127.0.0.1:5001"));
      Assert.NotEqual(settings, new ControlKindSettings(ControlKind.Api, "127.0.0.1:5000"));
      Assert.Equal(ControlKindSettings.Manual, new ControlKindSettings(ControlKind.Manual));
      Assert.NotEqual(ControlKindSettings.Manual, ControlKindSettings.ApiFirst);
    }
  }
}
