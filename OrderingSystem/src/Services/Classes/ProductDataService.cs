/*
 * Adds one private field to the partial ProductDataService, holding a sequence of ORTHOTICADDMOD
 * records.
 */
using FirebirdSql.Data.FirebirdClient;
using OrderingSystem.Models;
using OrderingSystem.Services.Interfaces;
using System.Collections.Generic;

namespace OrderingSystem.Services.Classes;

public partial class ProductDataService : IProductDataService
{
    private IEnumerable<ORTHOTICADDMOD> orthoticaddModList;
}
