/*
 * Lists a tenant's open positions. It looks up the tenant id through SystemGateway using the given
 * name as alias, searches that tenant's data container for open recruiting processes, and maps
 * three fields of each process to a Position.
 */
using System.Collections.Generic;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using ObneVan.Portfolio.Gateways;
using ObneVan.Recruiting.Syndication.Contract;

namespace ObneVan.Recruiting.Services
{
    public class RecruitingPoxService : IRecruitingPoxService
    {
        public List<Position> GetOpenPositions(string tenantName)
        {
            List<Position> positions = new List<Position>();
            using (Repository<GenericExtensibleEntity> repository = new GenericRepositoryFactory().GetDataRepository(SystemGateway.GetTenantId(tenantName)))
            {
                foreach (GenericExtensibleEntity process in repository.Search(ProcessLogic.GetOpenRecruitingProcesses))
                {
                    Position position = new Position();
                    // Field names match case-sensitively. A process without a title, code or
                    // description gives null for that property.
                    position.JobTitle = process.GetFieldValue("title");
                    position.RefCode = process.GetFieldValue("code");
                    position.Description = process.GetFieldValue("description");
                    positions.Add(position);
                }
            }
            return positions;
        }
    }
}
