/*
 * Activitys storage, plus a query for the recent-activity list.
 */
using Melvador.Models;
using Melvador.Repositories;

namespace Melvador.Repositories.Interfaces
{
    public interface IActivityRepository : IRepository<Activitys>
    {
        Task<List<Activitys>> GetRecentActivityAsync();
    }
}
