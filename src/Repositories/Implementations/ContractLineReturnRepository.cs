/*
 * Reads the return records of contract lines. Each record holds a returned quantity with a type, a
 * charge and notes. Plain searches and a lookup by line give ContractLineReturn rows. The two
 * contract-level queries join lines and equipment: one lists each return with the equipment name
 * and default refund, the other builds invoice figures per line.
 */
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations
{
    public class ContractLineReturnRepository : BaseRepository<ContractLineReturn>,
        IContractLineReturnRepository
    {

        public ContractLineReturnRepository(AppDatabase database)
            : base(database)
        {
        }

        public Task<List<ContractLineReturn>> SearchAsync(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return _database.ExecuteQueryAsync<ContractLineReturn>("SELECT * FROM ContractLineReturns ORDER BY ReturnDate");

            text = "%" + text + "%";

            return _database.ExecuteQueryAsync<ContractLineReturn>(@"
                SELECT * FROM ContractLineReturns 
                WHERE Notes LIKE ? 
                ORDER BY ReturnDate
            ", new object[] { text });
        }

        public Task<List<ContractLineReturn>> GetByContractLineAsync(string contractLineId)
        {
            return _database.ExecuteQueryAsync<ContractLineReturn>(@"
                SELECT * FROM ContractLineReturns 
                WHERE ContractLine_ID = ?
            ", new object[] { contractLineId });
        }

        public Task<List<ContractLineReturnList>> GetByContractIdAsync(
            
            string contractId)
        {
            // The contract ID is matched with LIKE between % signs, so any contract whose ID
            // contains the given text matches, not only the exact ID. An empty string matches
            // every contract.
            var contractIdPattern = "%" + contractId + "%";

            return _database.ExecuteQueryAsync<ContractLineReturnList>(@"
                SELECT clr.*, e.Name AS EquipmentName, e.RefundDefault AS Refund 
                FROM ContractLineReturns clr
                INNER JOIN ContractLines cl ON cl.ID = clr.ContractLine_ID
                INNER JOIN Equipments e ON e.ID = cl.Equipment_ID
                WHERE cl.Contract_ID LIKE ?
            ", new object[] { contractIdPattern });
        }

        public Task<List<ContractLineInvoce>> GetByContractLineInvoceByIdAsync(

           string contractId)
        {
            // The ID is matched the same way as in GetByContractIdAsync, as a substring through
            // LIKE.
            var contractIdPattern = "%" + contractId + "%";

            // Each line is grouped with its returns. Each CASE sums quantities only for returns of
            // the matching TypeReturned, and Total is Quantity × UnitPrice × Duration plus all
            // charges. For example, 2 units at 50 for 3 periods with charges of 20 gives 2×50×3 +
            // 20 = 320. A line without returns shows zero quantities and charges.
            return _database.ExecuteQueryAsync<ContractLineInvoce>(@"
 SELECT 
    cl.ID,
    e.Name AS EquipmentName,

    cl.StartDate,
    cl.Quantity AS RentedQty,
    cl.PricingUnit,
    cl.Duration,
    cl.UnitPrice,

    -- الكميات حسب الحالة
    COALESCE(SUM(CASE WHEN r.TypeReturned = 'Normal' THEN r.Qty END),0) AS NormalQty,
    COALESCE(SUM(CASE WHEN r.TypeReturned = 'Damaged' THEN r.Qty END),0) AS DamagedQty,
    COALESCE(SUM(CASE WHEN r.TypeReturned = 'Lost' THEN r.Qty END),0) AS LostQty,

    -- مجموع الرسوم
    COALESCE(SUM(r.ChargeAmount),0) AS ExtraCharges,

    -- الحساب الصحيح
    (cl.Quantity * cl.UnitPrice * cl.Duration) 
    + COALESCE(SUM(r.ChargeAmount),0) AS Total

FROM ContractLines cl

LEFT JOIN ContractLineReturns r 
    ON r.ContractLine_ID = cl.ID

INNER JOIN Equipments e 
    ON e.ID = cl.Equipment_ID
   WHERE cl.Contract_ID LIKE ?
GROUP BY 
    cl.ID,
    e.Name,
    cl.StartDate,
    cl.Quantity,
    cl.PricingUnit,
    cl.Duration,
    cl.UnitPrice
            ", new object[] { contractIdPattern });
        }
    }
}
