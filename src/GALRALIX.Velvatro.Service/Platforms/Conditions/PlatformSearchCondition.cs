/*
 * Paged filter for platforms: a name substring and an optional stopped flag.
 */
using GALRALIX.Velvatro.Service.Abstracts;

namespace GALRALIX.Velvatro.Service.Platforms.Conditions
{
    public class PlatformSearchCondition : PagedSearchConditionsBase
    {
        public string PlatformName { get; set; }
        public bool? IsStop { get; set; }
    }
}
