/*
 * Runs the given search delegate once per tenant id on the thread pool, all with the same query,
 * and blocks until every tenant's event is set. Each search adds its results to one shared list
 * under a lock, so results appear in the order the searches finish, not in tenant order. If any
 * search throws, one of the exceptions is rethrown after all searches have ended, and the gathered
 * results are dropped.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Ixrovel.Runtime.Sitka.ServiceAgent.CrossTenant
{
    /// <summary>
    /// Runs one search in each tenant's container at once and gathers their results
    /// </summary>
    public class CrossTenantSearch<T>
    {
        /// <summary>
        /// WaitHandle.WaitAll accepts at most 64 handles, and this method uses one handle per
        /// tenant.
        /// </summary>
        private const int MaxTenants = 64;

        public IList<T> Search(string[] tenantIds, Func<string, string, List<T>> search, string query)
        {
            if (tenantIds.Length > MaxTenants)
            {
                throw new ArgumentOutOfRangeException("tenantIds", "At most 64 tenants can be searched at once.");
            }
            List<T> results = new List<T>();
            Exception failure = null;
            ManualResetEvent[] done = new ManualResetEvent[tenantIds.Length];
            for (int i = 0; i < tenantIds.Length; i++)
            {
                // This local is declared inside the loop, so each queued delegate gets its own
                // tenant id. If the delegates captured i instead, they could read a later value.
                string tenantId = tenantIds[i];
                ManualResetEvent tenantDone = new ManualResetEvent(false);
                done[i] = tenantDone;
                ThreadPool.QueueUserWorkItem(delegate
                {
                    try
                    {
                        List<T> found = search(tenantId, query);
                        lock (results)
                        {
                            results.AddRange(found);
                        }
                    }
                    catch (Exception ex)
                    {
                        failure = ex;
                    }
                    finally
                    {
                        tenantDone.Set();
                    }
                });
            }
            // With no tenants there is nothing to wait on, so the empty list is returned at once.
            if (done.Length > 0)
            {
                WaitHandle.WaitAll(done);
            }
            if (failure != null)
            {
                throw failure;
            }
            return results;
        }
    }
}
