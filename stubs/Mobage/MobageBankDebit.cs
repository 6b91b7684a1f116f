// Stand-in for the Mobage SDK's bank debit API (MobageBankDebit): create a transaction (the SDK
// shows its bank dialog, the user pays), continue one whose dialog was left, then open and
// close it once the game has granted the goods.
// Here no transaction is ever paid: create/continue answer onError with a MobageError of
// code 402 and the transaction stays INITIATED, unless a test called
// MobageBilling.SetPaidForTest(true) (then: onSuccess with state PREPARED).
// States: INITIATED -> PREPARED (paid) -> CONSUMED (openTransaction) -> CLOSED (closeTransaction).
// Callbacks are called from the call itself; every caller in src/ only records the answer
// and acts on it in its next update.

using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Every call answers synchronously through one of its callbacks: createTransaction and
/// continueTransaction check the session and the items or the stored transaction, then either pay
/// (PREPARED) or fail, while openTransaction and closeTransaction move a transaction one state
/// forward only from the state before it. Failures are logged and passed to onError as 401 (not
/// signed in), 400 (bad items), 404 (unknown id), 402 (unpaid) or 409 (wrong state). The onCancel
/// argument is accepted but never called, so no path here reports a cancelled bank dialog.
/// </summary>
public static class MobageBankDebit
{
    internal const string StateInitiated = "INITIATED";
    internal const string StatePrepared = "PREPARED";
    internal const string StateConsumed = "CONSUMED";
    internal const string StateClosed = "CLOSED";

    public static void createTransaction(List<MobageBillingItem> items, string comment,
                                         BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                                         BankTranDlgCmpCallBackLib.OnError onError,
                                         BankTranDlgCmpCallBackLib.OnCancel onCancel)
    {
        MobageUser user = MobageSession.CurrentUser;
        if (user == null)
        {
            Fail(onError, MobageSession.NotSignedIn());
            return;
        }
        if (items == null || items.Count == 0)
        {
            Fail(onError, new MobageError(400, "a transaction needs at least one item"));
            return;
        }
        foreach (MobageBillingItem line in items)
        {
            if (line == null || line.item == null || string.IsNullOrEmpty(line.item.id) || line.quantity <= 0 || line.item.price < 0)
            {
                Fail(onError, new MobageError(400, "invalid billing item"));
                return;
            }
        }

        MobageTransaction transaction = MobageBilling.NewTransaction(user.id, items.ToArray(), comment);
        MobageLog.Write("createTransaction " + transaction.id + " (" + MobageBilling.TotalPrice(transaction.items) + " coins)");
        Pay(transaction, onSuccess, onError);
    }

    public static void continueTransaction(string transactionId,
                                           BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                                           BankTranDlgCmpCallBackLib.OnError onError,
                                           BankTranDlgCmpCallBackLib.OnCancel onCancel)
    {
        MobageTransaction transaction;
        if (!Lookup(transactionId, onError, out transaction))
        {
            return;
        }
        if (transaction.state == StateInitiated)
        {
            Pay(transaction, onSuccess, onError);
        }
        else if (transaction.state == StatePrepared)
        {
            Succeed(onSuccess, transaction);
        }
        else
        {
            Fail(onError, WrongState(transaction));
        }
    }

    public static void openTransaction(string transactionId,
                                       BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                                       BankTranDlgCmpCallBackLib.OnError onError)
    {
        Move(transactionId, StatePrepared, StateConsumed, onSuccess, onError);
    }

    public static void closeTransaction(string transactionId,
                                        BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                                        BankTranDlgCmpCallBackLib.OnError onError)
    {
        Move(transactionId, StateConsumed, StateClosed, onSuccess, onError);
    }

    // The bank dialog: the user pays, or (always, outside a test's hook) cannot.
    private static void Pay(MobageTransaction transaction,
                            BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                            BankTranDlgCmpCallBackLib.OnError onError)
    {
        if (!MobageBilling.IsPaid)
        {
            int price = MobageBilling.TotalPrice(transaction.items);
            Fail(onError, new MobageError(402, string.Format(CultureInfo.InvariantCulture,
                "transaction {0} not paid: balance {1}, price {2}", transaction.id, MobageBilling.Balance, price)));
            return;
        }
        MobageBilling.SetState(transaction, StatePrepared);
        Succeed(onSuccess, transaction);
    }

    private static void Move(string transactionId, string from, string to,
                             BankTranDlgCmpCallBackLib.OnSuccess onSuccess,
                             BankTranDlgCmpCallBackLib.OnError onError)
    {
        MobageTransaction transaction;
        if (!Lookup(transactionId, onError, out transaction))
        {
            return;
        }
        if (transaction.state != from)
        {
            Fail(onError, WrongState(transaction));
            return;
        }
        MobageBilling.SetState(transaction, to);
        Succeed(onSuccess, transaction);
    }

    private static bool Lookup(string transactionId, BankTranDlgCmpCallBackLib.OnError onError, out MobageTransaction transaction)
    {
        transaction = null;
        if (MobageSession.CurrentUser == null)
        {
            Fail(onError, MobageSession.NotSignedIn());
            return false;
        }
        transaction = MobageBilling.Find(transactionId);
        if (transaction == null)
        {
            Fail(onError, new MobageError(404, "no transaction " + transactionId));
            return false;
        }
        return true;
    }

    private static MobageError WrongState(MobageTransaction transaction)
    {
        return new MobageError(409, "transaction " + transaction.id + " is " + transaction.state);
    }

    private static void Succeed(BankTranDlgCmpCallBackLib.OnSuccess onSuccess, MobageTransaction transaction)
    {
        MobageLog.Write("transaction " + transaction.id + " is " + transaction.state);
        if (onSuccess != null)
        {
            onSuccess(MobageBilling.Copy(transaction));
        }
    }

    private static void Fail(BankTranDlgCmpCallBackLib.OnError onError, MobageError error)
    {
        MobageLog.Write("bank debit error " + error.code + ": " + error.description);
        if (onError != null)
        {
            onError(error);
        }
    }
}
