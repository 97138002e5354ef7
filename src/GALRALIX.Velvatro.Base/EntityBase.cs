/*
 * Shared record fields: a soft-delete flag and a local creation time taken at construction.
 */
using System;

namespace GALRALIX.Velvatro.Base
{
    public class EntityBase
    {

        public bool IsDeleted { get; set; } = false;

        public DateTime CreateTime { get; set; } = DateTime.Now;

    }
}
