/*
 * Row shape for platform reads, filled by Dapper from select * on sys_platform by matching column
 * names to these properties.
 */
using System;

namespace GALRALIX.Velvatro.Service.Platforms.Models
{
    public class PlatformViewModel
    {
        public int RecId { get; set; }
        public string PlatformCode { get; set; }
        public string PlatformName { get; set; }
        public string AppKey { get; set; }
        public string AppSecret { get; set; }
        public string AuthorizeUrl { get; set; }
        public string UnauthorizeUrl { get; set; }
        public string CallBackUrl { get; set; }
        public DateTime CreateTime { get; set; }
        public bool IsStop { get; set; }
    }
}
