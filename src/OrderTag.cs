/// <summary>
/// Holds one stored purchase as four strings: order id, receipt data, price and currency. Each is
/// kept in a public field that its matching property also reads and writes, so the two are routes
/// to the same value.
/// </summary>
public class OrderTag
{
    public string mReceiptData = string.Empty;
    public string mOrderId = string.Empty;
    public string mPrice = string.Empty;
    public string mCurrency = string.Empty;
    /// <summary>
    /// Stores the arguments as given, with no checks. Parameters come in the order order id,
    /// receipt data, price, currency, which the IAPPersistData callers follow.
    /// </summary>
    public OrderTag(string orderID, string receiptData, string price, string currency)
    {
        mOrderId = orderID;
        mReceiptData = receiptData;
        mPrice = price;
        mCurrency = currency;
    }
    public string ReceiptData { get { return mReceiptData; } set { mReceiptData = value; } }

    public string OrderId
    {
        get
        {
            return mOrderId;
        }
        set
        {
            mOrderId = value;
        }
    }

    public string Price
    {
        get
        {
            return mPrice;
        }
        set
        {
            mPrice = value;
        }
    }

    public string Currency
    {
        get
        {
            return mCurrency;
        }
        set
        {
            mCurrency = value;
        }
    }
}
