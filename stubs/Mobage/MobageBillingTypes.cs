// Stand-in for the Mobage SDK's billing records: the item the game sells (MobageItemData),
// a line of a transaction (MobageBillingItem) and the bank debit transaction itself
// (MobageTransaction), as MobageBankDebit hands it to its callbacks.

using System.Text;

public class MobageItemData
{
    public string id;
    public string name;
    public int price;
    public string description;
    public string imageUrl;
}

public class MobageBillingItem
{
    public MobageItemData item;
    public int quantity;
}

public class MobageTransaction
{
    public string id;
    public string comment;
    public MobageBillingItem[] items;
    // INITIATED (created, not paid), PREPARED (paid in the bank dialog),
    // CONSUMED (opened), CLOSED (closed).
    public string state;
    public string published;
    public string updated;

    public override string ToString()
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("MobageTransaction(id=").Append(id)
          .Append(", state=").Append(state)
          .Append(", comment=").Append(comment)
          .Append(", items=[");
        if (items != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (i > 0)
                {
                    sb.Append(", ");
                }
                MobageBillingItem line = items[i];
                string itemId = line != null && line.item != null ? line.item.id : "?";
                int quantity = line != null ? line.quantity : 0;
                sb.Append(itemId).Append(" x").Append(quantity);
            }
        }
        sb.Append("], published=").Append(published)
          .Append(", updated=").Append(updated).Append(")");
        return sb.ToString();
    }
}
