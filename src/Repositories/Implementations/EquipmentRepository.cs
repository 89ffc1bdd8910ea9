/*
 * Queries equipment items: by branch or by status, a search joined with branch names, the three
 * largest rental lines, and the total stocked quantity.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class EquipmentRepository : BaseRepository<Equipment>, IEquipmentRepository
    {
        public EquipmentRepository(AppDatabase database) : base(database)
        {
        }

        public async Task<List<TopEquipments>> GetTopEquipments()
        {
            // Ranks individual contract lines rather than totals per equipment, so the same
            // equipment can appear more than once, each time with one line's Quantity as
            // RentCount.
            return await _database.ExecuteQueryAsync<TopEquipments>(@"
                        SELECT 
                        E.Name ,
                        Cl.Quantity as RentCount
                          FROM ContractLines CL
                          Inner Join Equipments E on E.ID = CL.Equipment_ID
                         Order By CL.Quantity Desc  Limit 3 ;  
                        ");
        }

        public Task<List<Equipment>> GetByBranchAsync(string branchId)
        {
            return _database.ExecuteQueryAsync<Equipment>(
                "SELECT * FROM Equipments WHERE Branch_ID = ?",
                new object[] { branchId });
        }
        public async Task<double> GetAvailableInventory()
        {
            // Sums Quantity over every equipment row whatever its status or branch. On an empty
            // table SQL SUM yields null.
            return await _database.ExecuteScalarAsync<double>(@"SELECT sum(Quantity) FROM Equipments");
     
        }

        public Task<List<EquipmentList>> SearchAsync(string text)
        {
            // A blank search lists all equipment by name. The LEFT JOIN keeps equipment without a
            // branch, with NameBranch null. The filtered query below has no ORDER BY, so its row
            // order is left to the database.
            if (string.IsNullOrWhiteSpace(text))
                return _database.ExecuteQueryAsync<EquipmentList>(@"
                    SELECT e.*, b.Name AS NameBranch
                    FROM Equipments e
                    LEFT JOIN Branchs b ON b.ID = e.Branch_ID
                    ORDER BY e.Name
                ");

                      

            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<EquipmentList>(@"
                SELECT e.*, b.Name AS NameBranch
                FROM Equipments e
                LEFT JOIN Branchs b ON b.ID = e.Branch_ID
                WHERE e.Name LIKE ? OR e.Code LIKE ?
            ", new object[] { text, text });
        }

        public Task<List<Equipment>> GetByStatusAsync(string status)
        {
            return _database.ExecuteQueryAsync<Equipment>(
                "SELECT * FROM Equipments WHERE Status = ?",
                new object[] { status });
        }
    }
}
