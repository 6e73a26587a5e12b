/*
 * Sets which side CacheManager runs on; the Guid scenario needs a language in Client mode.
 */
using System.Data.Entity;

using obdavio.entity;
using obdavio.webapi.shared.Models.Inventory;

namespace obdavio.webapi.shared.Services.Inventory
{
    public enum AppMode
    {
        Server,
        Client
    }
}
