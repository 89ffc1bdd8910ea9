/*
 * Builds a feed of the ten newest customer events by merging contract creations and payment
 * transactions into one list of Activitys rows. Each row has the customer name, a fixed action
 * text, the name's first letter and the event date.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;


namespace Melvador.Repositories.Implementations
{
    public class ActivityRepository : BaseRepository<Activitys>, IActivityRepository
    {
        public ActivityRepository(AppDatabase database) : base(database)
        {
        }
        public async Task<List<Models.Activitys>> GetRecentActivityAsync()
        {
            // UNION ALL keeps both event kinds without removing duplicates, and ORDER BY with
            // LIMIT apply to the combined result, so the ten rows are the newest across both
            // sources. The LEFT JOINs keep an event whose customer row is missing, with a null
            // name and initial.
            return await _database.ExecuteQueryAsync<Models.Activitys>(@"
        SELECT 
            CU.FullName AS CustomerName,
            'signed new contract' AS Action,
            substr(CU.FullName,1,1) AS Initial,
            C.CreatedAt AS EventDate
        FROM Contracts C
        LEFT JOIN Customers CU ON CU.ID = C.Customer_ID

        UNION ALL

        SELECT 
            CU.FullName,
            'paid invoice',
            substr(CU.FullName,1,1),
            T.TxnDate AS EventDate
        FROM Transactions T
        LEFT JOIN Contracts C ON C.ID = T.Contract_ID
        LEFT JOIN Customers CU ON CU.ID = C.Customer_ID
        WHERE T.Type='Payment'

        ORDER BY EventDate DESC
        LIMIT 10
        ");
        }
    }
}
