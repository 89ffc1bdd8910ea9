/*
 * Queries contract lines, the rented equipment items of a contract, together with their returns.
 * Lookups by contract, equipment or note text return plain ContractLine rows. GetByContractIdAsync
 * joins equipment and returns so each line carries its still-outstanding quantity. Two scalar
 * queries feed totals: the quantity returned on overdue lines of active contracts, and the
 * quantity still out on active contracts.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Implementations;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class ContractLineRepository : BaseRepository<ContractLine>, IContractLineRepository
    {

        public ContractLineRepository(AppDatabase database)
            : base(database)
        {
        }
        

        /// <summary>
        /// Grouped per line, Qty is Quantity minus every recorded return. For example, Quantity 10
        /// with returns of 3 and 2 gives 5. A line with no returns keeps 10 because COALESCE turns
        /// the null sum into 0. The INNER JOIN drops lines whose equipment row is missing.
        /// </summary>
        public Task<List<ContractLineList>> GetByContractIdAsync(string id)
        {
            return _database.ExecuteQueryAsync<ContractLineList>(@"
            SELECT  
                cl.*  ,
                (cl.Quantity - COALESCE(SUM(clr.Qty), 0)) AS Qty,
                e.Name AS EquipmentName,
                e.RefundDefault AS Refund                
            FROM ContractLines cl
            INNER JOIN Equipments e ON cl.Equipment_ID = e.ID            
            LEFT JOIN ContractLineReturns clr ON cl.ID = clr.ContractLine_ID   
            WHERE cl.Contract_ID = ?
            GROUP BY cl.ID
        ",new object[] {id });
        }

        public async Task<int> DeleteAllAsync(string contractId)
        {
            // A blank ID returns 0 without touching the database, so no rows are deleted for it.
            if (string.IsNullOrWhiteSpace(contractId))
                return 0;

            return await _database.ExecuteNonQueryAsync(
                "DELETE FROM ContractLines WHERE Contract_ID = ?",
                new object[] { contractId });
        }

        public Task<List<ContractLine>> SearchAsync(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return _database.ExecuteQueryAsync<ContractLine>("SELECT * FROM ContractLines ORDER BY StartDate");

            // The % on both sides lets LIKE find the text anywhere in Notes.
            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<ContractLine>(@"
            SELECT * FROM ContractLines
            WHERE Notes LIKE ?
            ORDER BY StartDate
        ", new object[] { text });
        }

        public Task<List<ContractLine>> GetByContractAsync(string contractId)
        {
            return _database.ExecuteQueryAsync<ContractLine>(
                @"SELECT * FROM ContractLines WHERE Contract_ID = ?",
                new object[] { contractId });
        }

        public Task<List<ContractLine>> GetByEquipmentAsync(string equipmentId)
        {
            return _database.ExecuteQueryAsync<ContractLine>(
                @"SELECT * FROM ContractLines WHERE Equipment_ID = ?",
                new object[] { equipmentId });
        }

        /// <summary>
        /// The current local time is formatted as text and compared with ExpectedReturnDate as a
        /// string. It orders correctly only when dates are stored in the same yyyy-MM-dd HH:mm:ss
        /// form. The sum counts quantities already returned, not outstanding ones, on lines past
        /// their expected return within active contracts.
        /// </summary>
        public Task<int> GetLineAlertAsync()
        {
            var now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            return _database.ExecuteScalarAsync<int>(@"
            SELECT SUM(CLR.Qty) AS QtyByType
            FROM ContractLineReturns CLR
            INNER JOIN ContractLines CL ON CL.ID = CLR.ContractLine_ID
            INNER JOIN Contracts C ON C.ID = CL.Contract_ID
            WHERE CL.ExpectedReturnDate < ?
            AND C.Status = 'Active'
        ", new object[]{now});
        }
        public Task<double> GetRentedInventory()
        {
            // Quantity on active contracts minus their returns, summed per line first so a line
            // with several returns counts its Quantity once. IFNULL counts lines with no return
            // row as zero returned.
            return _database.ExecuteScalarAsync<double>(@"
          Select   SUM(CL.Quantity) - SUM(IFNULL(CLR.Qty, 0))
        FROM ContractLines CL
            Left JOIN (SELECT ContractLine_ID, SUM(Qty) AS Qty FROM ContractLineReturns GROUP BY ContractLine_ID) CLR  ON CL.ID = CLR.ContractLine_ID
            INNER JOIN Contracts C ON C.ID = CL.Contract_ID            
           WHERE  
              C.Status = 'Active' 
        ");
        }
    }
}
