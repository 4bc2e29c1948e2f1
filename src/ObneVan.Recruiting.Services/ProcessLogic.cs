/*
 * Records recruiting processes as generic entities of kind RecruitingProcess in a tenant's data
 * container. It also holds the query that finds the open processes.
 */
using System;
using Ixrovel.Runtime.Common;
using Ixrovel.Runtime.Sitka.ServiceAgent;
using Ixrovel.Runtime.Sitka.ServiceAgent.Entities;
using ObneVan.Recruiting.Contract;

namespace ObneVan.Recruiting.Services
{
    public static class ProcessLogic
    {
        internal const string RecruitingProcessKind = "RecruitingProcess";
        /// <summary>
        /// This query must match the kind and the Status value that OpenRecruitingProcess writes.
        /// RecruitingPoxService runs it.
        /// </summary>
        internal const string GetOpenRecruitingProcesses = "where e.Kind==\"RecruitingProcess\" && e[\"Status\"]==\"Open\"";

        /// <summary>
        /// Records an open recruiting process for the position in its tenant's data container
        /// </summary>
        /// <returns>The process id, that the applicants' resumes name as their PositionId</returns>
        public static Guid OpenRecruitingProcess(Position position)
        {
            GenericExtensibleEntity process = new GenericExtensibleEntity(RecruitingProcessKind, Guid.NewGuid());
            process.Fields.Add(new Field("PositionId", position.Id.ToString()));
            process.Fields.Add(new Field("Status", "Open"));
            // Attributes are added after PositionId and Status. An attribute with either of those
            // names would repeat a key, and the mapper's dictionary would then throw during
            // Insert.
            foreach (Field attribute in position.Attributes)
            {
                process.Fields.Add(new Field(attribute.Name, attribute.Value));
            }
            using (Repository<GenericExtensibleEntity> repository = new GenericRepositoryFactory().GetDataRepository(position.TenantId))
            {
                repository.Insert(process);
            }
            return process.Id;
        }
    }
}
