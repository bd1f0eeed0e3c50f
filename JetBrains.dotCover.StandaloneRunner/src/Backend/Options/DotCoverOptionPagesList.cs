/*
 * Option pages list for the standalone runner that gathers only pages marked with
 * DotCoverOptionsPageAttribute.
 */
using JetBrains.Annotations;
using JetBrains.Application;
using JetBrains.Application.Catalogs.Filtering;
using JetBrains.Application.Environment;
using JetBrains.Application.Environment.RunsProducts;
using JetBrains.Application.UI.Options;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [ShellComponent]
  internal class DotCoverOptionPagesList : OptionPagesList
  {
    public DotCoverOptionPagesList([NotNull] ShellPartCatalogSet catalogueSet, [NotNull] ProductConfigurations productConfigurations)
      : base(catalogueSet, productConfigurations)
    {
    }

    protected override CatalogAttributeFilter CreateCatalogAttributeFilter()
    {
      // The catalog filter selects pages by this attribute type, so a page must carry
      // DotCoverOptionsPage to be listed here.
      return CatalogAttributeFilter<DotCoverOptionsPageAttribute>.Instance;
    }
  }
}
