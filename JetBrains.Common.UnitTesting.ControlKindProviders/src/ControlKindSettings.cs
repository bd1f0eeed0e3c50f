/*
 * Pairs a profiler control kind with an optional remote endpoint and compares instances by value.
 * Shared instances cover the common kinds that need no endpoint.
 */
using System;
using JetBrains.Profiler.Configuration.Options;

namespace JetBrains.Common.UnitTesting.ControlKindProviders
{
  public class ControlKindSettings
  {
    public static readonly ControlKindSettings Api = new ControlKindSettings(ControlKind.Api);
    public static readonly ControlKindSettings ApiFirst = new ControlKindSettings(ControlKind.ApiFirst);
    public static readonly ControlKindSettings Manual = new ControlKindSettings(ControlKind.Manual);

    /// <summary>
    /// ApiExplicit requires a non-empty endpoint, while the other kinds accept null.
    /// </summary>
    public ControlKindSettings(ControlKind controlKind, string remoteEndPoint = null)
    {
      ControlKind = controlKind;
      RemoteEndPoint = remoteEndPoint;
      if (controlKind == ControlKind.ApiExplicit && string.IsNullOrEmpty(remoteEndPoint))
        throw new ArgumentException("Argument string can't be empty with " + controlKind);
    }

    public ControlKind ControlKind { get; private set; }
    public string RemoteEndPoint { get; private set; }

    private bool Equals(ControlKindSettings other)
    {
      return ControlKind == other.ControlKind && string.Equals(RemoteEndPoint, other.RemoteEndPoint);
    }

    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj)) return false;
      if (ReferenceEquals(this, obj)) return true;
      // Requires the exact same runtime type, so a derived instance never equals a base one.
      if (obj.GetType() != GetType()) return false;
      return Equals((ControlKindSettings)obj);
    }

    public override int GetHashCode()
    {
      // A null endpoint contributes 0, which agrees with Equals treating two null endpoints as
      // equal.
      return ((int)ControlKind * 397) ^ (RemoteEndPoint != null ? RemoteEndPoint.GetHashCode() : 0);
    }
  }
}
