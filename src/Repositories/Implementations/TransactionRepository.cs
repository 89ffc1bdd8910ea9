/*
 * Reads transaction figures and lists through the inherited database handle: counts, payment
 * totals (overall, per contract or over recent days), the outstanding balance across contracts, a
 * text search and the next transaction number. Each method sends one SQL statement, fills its ?
 * placeholders from the arguments and returns the scalar or rows it yields.
 */
using System;
using System.Collections.Generic;
using Melvador.Data;
using Melvador.Models;
using Melvador.Repositories.Interfaces;

namespace Melvador.Repositories.Implementations;
public class TransactionRepository : BaseRepository<Transaction>, ITransactionRepository
{
    public TransactionRepository(AppDatabase database) : base(database)
    {
    }

    public Task<int> GetCount()
    {
        return _database.ExecuteScalarAsync<int>("SELECT COUNT(*) FROM Transactions");
    }
    public Task<double> GetTotalPaid()
    {
        return _database
            .ExecuteScalarAsync<double>("SELECT sum(Amount) FROM Transactions where Type Like 'Payment' ");
    }
    /// <summary>
    /// Sums payments dated from the current local time minus the given days, so day 7 at 10:00
    /// covers from 10:00 a week earlier; IFNULL turns no matches into 0.
    /// </summary>
    public Task<double> GetPaid(int day)
    {
        var fromDate = DateTime.Now.AddDays(-day);

        return _database.ExecuteScalarAsync<double>(@"
        SELECT IFNULL(SUM(Amount), 0)
        FROM Transactions 
        WHERE Type = 'Payment'
        AND TxnDate >= ?
    ", fromDate);
    }
    /// <summary>
    /// Each contract's balance is its total plus return charges minus payments. Charges and
    /// payments are summed per contract in separate subqueries, so joining both does not multiply
    /// rows. Example: total 100, charges 20, payments 50 gives 70, and these balances are added
    /// over all contracts.
    /// </summary>
    public async Task<double> GetTotalDueAmount()
    {
       return  await _database
            .ExecuteScalarAsync<double?>(@" 
       SELECT
        IFNULL(SUM(
            C.TotalAmount
            + IFNULL(R.TotalCharges, 0)
            - IFNULL(P.TotalPayments, 0)
        ), 0)
    FROM Contracts C
    LEFT JOIN (
        SELECT
            CL.Contract_ID,
            SUM(CLR.ChargeAmount) AS TotalCharges
        FROM ContractLines CL
        LEFT JOIN ContractLineReturns CLR
            ON CL.ID = CLR.ContractLine_ID
        GROUP BY CL.Contract_ID
    ) R ON C.ID = R.Contract_ID
    LEFT JOIN (
        SELECT
            Contract_ID,
            SUM(Amount) AS TotalPayments
        FROM Transactions
        WHERE Type = 'Payment'
        GROUP BY Contract_ID
    ) P ON C.ID = P.Contract_ID;
    
    
    ") ?? 0.0;

    }
    public Task<List<Transaction>> GetByContractAsync(string contractId)
    {
        return _database.ExecuteQueryAsync<Transaction>("SELECT * FROM Transactions WHERE Contract_ID = ?", contractId);
    }
    /// <summary>
    /// Wraps the text in % so it matches anywhere, feeding the same pattern to all four LIKE
    /// filters; the 30 newest matches are returned. The inner joins leave out transactions without
    /// a matching contract or customer.
    /// </summary>
    public Task<List<TransactionList>> SearchAsync(string text)
    {
        text = "%" + text + "%";

        const string sql = @"
                SELECT t.*,
                       c.ContractNo,
                       cu.FullName,
                       b.Name AS NameBranch
                FROM Transactions t
                INNER JOIN Contracts c
                    ON t.Contract_ID = c.ID
                INNER JOIN Customers cu
                    ON cu.ID = c.Customer_ID
                LEFT JOIN Branchs b
                    ON b.ID = c.Branch_ID
                WHERE c.ContractNo LIKE ?
                   OR t.TxnNo LIKE ?
                   OR t.Reference LIKE ?
                   OR cu.FullName LIKE ?
                ORDER BY t.TxnDate DESC
                LIMIT 30
            ";


        return _database.ExecuteQueryAsync<TransactionList>(
            sql,
            text, text, text, text
        );
    }

    public async Task<int> GetNewtxnNo()
    {
       // The highest number after the "NO-" prefix plus one: no transactions gives 1.
       return await _database.ExecuteScalarAsync<int>("SELECT COALESCE(MAX(CAST(SUBSTR(TxnNo, 4) AS SIGNED)), 0) FROM Transactions") + 1;
    }
    /// <summary>
    /// Gives 0 rather than null when the contract has no payments.
    /// </summary>
    public async Task<double> GetTotalPaidByContractID(string id)
    {
       return await _database.ExecuteScalarAsync<double>(@"
                SELECT COALESCE(SUM(Amount), 0)
                FROM Transactions
                WHERE Type = ? AND Contract_ID = ?
            ", "Payment", id);
    }
}
