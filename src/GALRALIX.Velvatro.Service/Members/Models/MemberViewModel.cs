/*
 * Row shape of the member search, filled by Dapper through matching column names; province, city
 * and area names come from left joins and can be null.
 */
using System;
using GALRALIX.Velvatro.Service.Members.Conditions;

namespace GALRALIX.Velvatro.Service.Members.Models
{
    public class MemberViewModel
    {
        public int RecId { get; set; }
        public string MemName { get; set; }
        public string ShopName { get; set; }
        public string Phone { get; set; }
        public string ProvinceName { get; set; }
        public string CityName { get; set; }
        public string AreaName { get; set; }
        public string Address { get; set; }
        public DateTime CreateTime { get; set; }
    }
}
