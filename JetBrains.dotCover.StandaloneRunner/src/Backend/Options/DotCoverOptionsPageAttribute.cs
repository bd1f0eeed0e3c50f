/*
 * Marks option pages for the dotCover list, passing id, name and icon type unchanged to
 * OptionsPageAttribute.
 */
using System;
using JetBrains.Annotations;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  internal class DotCoverOptionsPageAttribute : Application.UI.Options.OptionsPageAttribute
  {
    public DotCoverOptionsPageAttribute([NotNull] string id, [NotNull] string name, Type typeofIcon)
      : base(id, name, typeofIcon)
    {
    }
  }
}
