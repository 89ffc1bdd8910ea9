/*
 * Passes the recent-activity query straight through to the injected repository and adds no
 * filtering, caching or state of its own.
 */
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services
{
    public class ActivityService
    {
        private readonly IActivityRepository _repo;

        public ActivityService(IActivityRepository repo)
        {
            _repo = repo;
        }
        
        public Task<List<Activitys>> GetRecentActivityAsync()
        {
            return _repo.GetRecentActivityAsync();
        }
    }
}
