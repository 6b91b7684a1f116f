// Stand-in state of the Mobage bank (not a type of the real SDK): the user's coin balance and
// the bank debit transactions made in this process. Every billing call answers unpaid: the
// balance is 0 and no transaction is ever paid.
// TESTS ONLY: SetPaidForTest / SetBalanceForTest / ResetForTest let a test's own code change
// that. Nothing in src/, the host or any start path may call them.

using System;
using System.Collections.Generic;
using System.Globalization;

public static class MobageBilling
{
    private static bool _paidForTest;
    private static int _balanceForTest;
    private static int _nextTransactionNumber = 1;
    private static readonly Dictionary<string, MobageTransaction> _transactions = new Dictionary<string, MobageTransaction>();

    /// <summary>Tests only: when true, the bank dialog pays every transaction (state PREPARED).
    /// Default false: every transaction stays unpaid and its callback gets a MobageError.</summary>
    public static void SetPaidForTest(bool paid)
    {
        _paidForTest = paid;
    }

    /// <summary>Tests only: the balance MobageService.getBalance reports (default 0).</summary>
    public static void SetBalanceForTest(int balance)
    {
        _balanceForTest = balance;
    }

    /// <summary>Tests only: back to the default (unpaid, balance 0, no transactions).</summary>
    public static void ResetForTest()
    {
        _paidForTest = false;
        _balanceForTest = 0;
        _nextTransactionNumber = 1;
        _transactions.Clear();
    }

    internal static bool IsPaid
    {
        get { return _paidForTest; }
    }

    internal static int Balance
    {
        get { return _balanceForTest; }
    }

    internal static MobageTransaction NewTransaction(string userId, MobageBillingItem[] items, string comment)
    {
        string now = Now();
        MobageTransaction transaction = new MobageTransaction
        {
            id = "mbtx-" + userId + "-" + (_nextTransactionNumber++).ToString(CultureInfo.InvariantCulture),
            comment = comment,
            items = items,
            state = MobageBankDebit.StateInitiated,
            published = now,
            updated = now
        };
        _transactions[transaction.id] = transaction;
        return transaction;
    }

    internal static MobageTransaction Find(string transactionId)
    {
        MobageTransaction transaction;
        if (transactionId != null && _transactions.TryGetValue(transactionId, out transaction))
        {
            return transaction;
        }
        return null;
    }

    internal static void SetState(MobageTransaction transaction, string state)
    {
        transaction.state = state;
        transaction.updated = Now();
    }

    // What a callback receives: a copy, so the game's changes do not reach the bank's record.
    internal static MobageTransaction Copy(MobageTransaction transaction)
    {
        return new MobageTransaction
        {
            id = transaction.id,
            comment = transaction.comment,
            items = transaction.items == null ? null : (MobageBillingItem[])transaction.items.Clone(),
            state = transaction.state,
            published = transaction.published,
            updated = transaction.updated
        };
    }

    internal static int TotalPrice(MobageBillingItem[] items)
    {
        int total = 0;
        foreach (MobageBillingItem line in items)
        {
            total += line.item.price * line.quantity;
        }
        return total;
    }

    private static string Now()
    {
        return DateTime.UtcNow.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    }
}
