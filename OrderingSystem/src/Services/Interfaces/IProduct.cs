/*
 * Minimal product contract: two string identifiers, a name and a writable selection flag.
 */
using System;

namespace OrderingSystem.Services.Interfaces
{
    public interface IProduct
    {
        String PRODUCTID { get; set; }
       
        String PRODUCTNUMBER { get; set; }

        string ProductName { get; set; }

        bool IsSelected { get; set; }
    }
}
