using OrderingSystem.Globals;
using OrderingSystem.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;

namespace OrderingSystem.Services.Classes
{
    /// <summary>The order list, the order history and the reviewed scans, each sorted into its groups.</summary>
    public partial class OrderDataService
    {
        /// <summary>
        /// Returns the account's non-deleted orders, newest first, that pass predicate. On return,
        /// filters holds only those of the passed filters that were also collected into newFilters
        /// while building the orders, in their original order.
        /// </summary>
        public ObservableCollection<ORDER> GetOrders(string accountNumber, Expression<Func<ORDER, bool>> predicate, ref ObservableCollection<OrderFilter> filters)
        {
            // ToArray runs the query once, so the compiled predicate is applied in memory. The
            // status join is inner, so an order without a matching ORDERSTATUS row is dropped. The
            // patient join is left, so t is null for an order without a patient.
            var rows = (from o in EntityContext.OrderingSystem.ORDERs
                        where o.DELETIONCODE != (int)DeletionCode.Deleted && o.ACCOUNTNO == accountNumber
                        orderby o.ORDERDATE descending
                        join s in EntityContext.OrderingSystem.ORDERSTATUS on o.ORDERSTATUS equals s.STATUSID
                        join patient in EntityContext.OrderingSystem.PATIENTs on o.PATIENTID equals patient.PATIENTID into orderView
                        from t in orderView.DefaultIfEmpty()
                        select new { o, s, t }).ToArray();

            var query = predicate.Compile();
            var newFilters = new List<OrderFilter>();
            var retVal = new ObservableCollection<ORDER>();
            foreach (var row in rows)
            {
                var order = createOrderVm(row.o, row.s, row.t);
                // The predicate is tested against the built view, not the raw entity.
                if (!query(order))
                    continue;
                retVal.Add(BuildOrder(order, GetOrderFilter(filters, order), newFilters));
            }

            // Contains uses OrderFilter equality, so a filter that no order produced is dropped.
            filters = new ObservableCollection<OrderFilter>(filters.Where(newFilters.Contains));
            return retVal;
        }

        public ObservableCollection<ORDER> GetHistoryOrders(string accountNumber)
        {
            // History status only, newest first, with no joins.
            return new ObservableCollection<ORDER>(EntityContext.OrderingSystem.ORDERs
                        .Where(o => o.ACCOUNTNO == accountNumber && o.ORDERSTATUS == (int)OrderStatuss.History
                                    && o.DELETIONCODE != (int)DeletionCode.Deleted)
                        .OrderByDescending(o => o.ORDERDATE));
        }

        public ObservableCollection<ScanDTO> GetReviewedScans(string userId, ref ObservableCollection<ReviewedScanFilter> filters)
        {
            var ctx = EntityContext.OrderingSystem;
            // Only scans with at least one review comment are kept. Both joins are inner, so a
            // scan without a patient row or a scan type row is dropped.
            var rows = (from s in ctx.SCANs
                        where s.DOCTORID == userId && s.DELETIONCODE != (int)DeletionCode.Deleted
                              && ctx.SCANREVIEWCOMMENTs.Any(c => c.SCANID == s.SCANID)
                        orderby s.REVIEWDATE descending
                        join p in ctx.PATIENTs on s.PATIENTID equals p.PATIENTID
                        join t in ctx.SCANTYPEs on (int)s.SCANTYPEID equals t.ID
                        select new { s, p, t }).ToArray();

            var newFilters = new List<ReviewedScanFilter>();
            var retVal = new ObservableCollection<ScanDTO>();
            foreach (var row in rows)
            {
                var scan = createScanVm(row.s, row.p, row.t);
                retVal.Add(BuildScan(scan, GetScanReviewFilter(filters, scan), newFilters));
            }

            // Same narrowing as in GetOrders: filters that no scan produced are dropped.
            filters = new ObservableCollection<ReviewedScanFilter>(filters.Where(newFilters.Contains));
            return retVal;
        }
    }
}
