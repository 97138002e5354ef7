/*
 * Paged filter for member searches: each non-blank name is matched as a substring, and the
 * optional dates bound the creation time inclusively.
 */
using System;
using GALRALIX.Velvatro.Service.Abstracts;

namespace GALRALIX.Velvatro.Service.Members.Conditions
{
    public class MemberSearchCondition : PagedSearchConditionsBase
    {
        public string MemberName { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string AreaName { get; set; }
        public DateTime? CreateTimeStart { get; set; }
        public DateTime? CreateTimeEnd { get; set; }
    }
}
