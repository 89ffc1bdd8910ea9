/*
 * Wraps a user repository, forwarding lookups and updates unchanged while assigning generated IDs
 * on insert and refusing deletions that would leave no users.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Services
{
    public class UserService
    {
        private readonly IUserRepository _repo;

        public UserService(IUserRepository repo)
        {
            _repo = repo;
        }

        public async Task<List<User>> GetAllAsync()
        {
            return await _repo.GetAllAsync();
        }

        public async Task<List<User>> SearchAsync(string text)
        {
            return await _repo.SearchAsync(text);
        }

        public async Task<User> GetByIdAsync(string id)
        {
            return await _repo.GetByIdAsync(id);
        }

        public async Task<User> GetByUserNameAndPasswordAsync(string userName, string password)
        {
            return await _repo.GetByUserNameAndPasswordAsync(userName, password);
        }

        public async Task AddAsync(User User)
        {
            // Replaces whatever ID the caller set with a new GUID string before the insert.
            User.ID = Guid.NewGuid().ToString();
            await _repo.InsertAsync(User);
        }

        public async Task UpdateAsync(User User)
        {
            await _repo.UpdateAsync(User);
        }

        /// <summary>
        /// Returns 0 without deleting when the user is null or the total user count is 1 or less;
        /// with a count of 3 it returns whatever the repository's delete reports. The count covers
        /// all users, not whether this one exists.
        /// </summary>
        public async Task<int> DeleteAsync(User user)
        {
            if (user is null)
                return 0;

            int userCount = await _repo.GetCountAsync();

            if (userCount > 1)
            {
                return await _repo.DeleteAsync(user);
            }

            return 0;
        }
    }
}
