/*
 * Holds the signed-in user's session data. InitializeAsync records the user, reads the saved
 * branch ID or its default, checks the licence, and loads the role's comma-separated permission
 * string, which HasPermission then checks by exact name.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Services;

namespace Melvador.State
{
    public class AppState
    {
        public User? CurrentUser { get; private set; }
        public string? CurrentBranchId { get; private set; }
        public string User_Id { get; set; }
        public string Branch_ID { get; set; }
        public string permissions { get; set; }
        public bool Activated { get; set; }

        public async Task InitializeAsync(User user)
        {
            CurrentUser = user;
            User_Id = user.ID;
            Branch_ID=Preferences.Get("CurrentBranchId", AppDatabase.DefaultBranchId);
            Activated = LicenseService.IsActivated();

            await LoadPermissionsAsync(user.Role_id);
        }
        async private Task LoadPermissionsAsync(string Role_id)
        {
            // Needs a running MAUI handler and an existing role; a null role result throws before
            // permissions is set.
            permissions= (await Application.Current.Handler.MauiContext.Services.GetRequiredService<RoleService>().GetByIdAsync(Role_id)).Auth;
        } 
        public bool HasPermission(string permissionName)
        {
            // With permissions "EditTransactions, DeleteTransactions", items are the two trimmed
            // names and matching is case-sensitive; InitializeAsync must have run first or Split
            // is called on null.
            var items = permissions.Split(',', StringSplitOptions.RemoveEmptyEntries)
              .Select(p => p.Trim());

            var result = items.Contains(permissionName);
            // The alert is started but not awaited, so false is returned at once while the dialog
            // shows.
            if (!result)
                Application.Current.MainPage.DisplayAlert("Access Denied", "You do not have permission",  "OK")
    .ContinueWith(_ => { });
            return result;
        }

    }
}
