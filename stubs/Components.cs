// Stand-in for the host platform's component and zone declarations: plain attributes and marker
// interfaces that the stand-in host reads.
using System;

namespace JetBrains.Application.BuildScript.Application.Zones
{
  public interface IZone
  {
  }

  /// <summary>On a zone: that zone needs the other. On a zone marker: the namespace needs it.</summary>
  public interface IRequire<TZone> where TZone : IZone
  {
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneMarkerAttribute : Attribute
  {
    public ZoneMarkerAttribute()
    {
    }

    public ZoneMarkerAttribute(Type zone)
    {
      Zone = zone;
    }

    public Type Zone { get; private set; }
  }
}

namespace JetBrains.Application
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ShellComponentAttribute : Attribute
  {
  }
}

namespace JetBrains.Application.Environment
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class ZoneActivatorAttribute : Attribute
  {
  }

  public interface IActivate<TZone> where TZone : BuildScript.Application.Zones.IZone
  {
    bool ActivatorEnabled();
  }

  [AttributeUsage(AttributeTargets.Class)]
  public sealed class EnvironmentComponentAttribute : Attribute
  {
  }
}

namespace JetBrains.ProjectModel
{
  [AttributeUsage(AttributeTargets.Class)]
  public sealed class SolutionComponentAttribute : Attribute
  {
  }
}

namespace JetBrains.Application.Components
{
  /// <summary>The component that implements this hides the named one from composition.</summary>
  public interface IHideImplementation<T>
  {
  }
}
