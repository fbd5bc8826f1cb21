/*
 * Keeps at most one pending in-app purchase per player id in memory and mirrors the whole map to
 * PlayerPrefs under the key "IAPPD" as hand-built JSON. DeserializeData rebuilds the map from that
 * stored text. SaveOneTransaction and RemoveOneTransaction change the map and then rewrite the
 * whole stored text through SerializeData. Each stored element holds a PlayerID and an IAP field
 * whose value is itself a JSON object written into a string, so reading parses twice per entry.
 * Calling a save or remove before DeserializeData rewrites the stored text from whatever the map
 * holds at that moment.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using SimpleJSON;
using System.Text;

public class IAPPersistData
{

    #region member data
    /// <summary>
    /// Maps a player id to its pending order, so a new purchase for a player replaces that player's
    /// previous one. Null values are skipped by SerializeData and pruned by RemainingOld.
    /// </summary>
    protected Dictionary<string, OrderTag> mIAPStoredHistory = new Dictionary<string, OrderTag>();
    #endregion

    #region ctor 

    public IAPPersistData() { }

    /// <summary>
    /// DeserializeData and SerializeData both use this PlayerPrefs key, so changing it leaves data
    /// stored under the old key unread.
    /// </summary>
    public string PersistDataKey { get { return "IAPPD"; } }

    #endregion 

    #region interface
    public void DeserializeData()
    {
        // Starts from an empty map so that entries from an earlier load never survive a reload.
        mIAPStoredHistory = new Dictionary<string, OrderTag>();
        try
        {
            string content = PlayerPrefs.GetString(PersistDataKey, string.Empty);
            // If nothing is stored there are no pending purchases, and the map stays empty.
            if (content == string.Empty) return;
			
           	Debug.Log(content);
				
            JSONNode rootnode = JSONClass.Parse(content);
            // Expects the shape SerializeData writes: a root object whose "list" array holds one
            // object per player.
            foreach (var node in rootnode["list"].Childs)
            {
                string nodeStr = node.ToString();
                // One leading '[' and one trailing ']' are stripped, if present, before the child
                // text is parsed again as a standalone object. Text without them passes through
                // unchanged.
                if (nodeStr.StartsWith("["))
                {
                    nodeStr = nodeStr.Remove(0, 1);
                }
                if (nodeStr.EndsWith("]"))
                {
                    nodeStr = nodeStr.Remove(nodeStr.Length - 1, 1);
                }
                var dataNode = JSONClass.Parse(nodeStr);
                string playerID = dataNode["PlayerID"];
                string iapStr = dataNode["IAP"];
                // IAP holds a JSON object stored as a string value, so it needs a parse of its
                // own.
                var iapNode = JSONClass.Parse(iapStr);
                string orderID = iapNode["OrderID"];
                string receiptData = iapNode["ReceiptData"];
                string price = iapNode["Price"];
                // Entries with no price or currency get "6" and "CNY", so data lacking these
                // fields still loads as a full OrderTag.
                if (string.IsNullOrEmpty(price)) price = "6";
                string currency = iapNode["Currency"];
                if (string.IsNullOrEmpty(currency)) currency = "CNY";
                // A repeated PlayerID overwrites the earlier entry, so the last one in the list
                // wins.
                mIAPStoredHistory[playerID] = new OrderTag(orderID, receiptData, price, currency);
            }
        }
        catch (Exception ex)
        {
            // Any failure, even in a single entry, discards everything read so far and leaves an
            // empty map. The stored text itself stays as it is until the next SerializeData.
            Debug.Log(ex.ToString());
            mIAPStoredHistory = new Dictionary<string, OrderTag>();
        }
    }
    /// <summary>
    /// Rebuilds the full stored text from the map on every call rather than patching it.
    /// </summary>
    public void SerializeData()
    {
        var sourceData = new List<string>();
        foreach (var iapData in mIAPStoredHistory)
        {
            // Null orders are left out of the stored text entirely.
            if (iapData.Value != null)
            {
                var orderTag = new Dictionary<string, string>();
                orderTag["OrderID"] = iapData.Value.OrderId;
                orderTag["ReceiptData"] = iapData.Value.ReceiptData;
                orderTag["Price"] = iapData.Value.Price;
                orderTag["Currency"] = iapData.Value.Currency;
                // The order is serialized first and then stored as an escaped string value inside
                // the per-player object, which matches the double parse in DeserializeData.
                string iapStr = ToJsonStr(orderTag);
                var iapNode = new Dictionary<string, string>();
                iapNode["PlayerID"] = iapData.Key;
                iapNode["IAP"] = iapStr;
                string iapNodeStr = ToJsonStr(iapNode);
                sourceData.Add(iapNodeStr);
            }
        }
        // An empty map still writes a root object with an empty "list" array.
        string jsonIAP = ToJsonListStr(sourceData);
        Debug.Log(jsonIAP);
        PlayerPrefs.SetString(PersistDataKey, jsonIAP);
    }

    /// <summary>
    /// Ignores the call if any argument is null or empty, so partial records never reach storage.
    /// Otherwise it replaces the player's entry and saves at once.
    /// </summary>
    public void SaveOneTransaction(string playerID, string orderId, string receiptData, string price, string currency)
    {
        if (string.IsNullOrEmpty(playerID)
            || string.IsNullOrEmpty(orderId)
            || string.IsNullOrEmpty(receiptData)
            || string.IsNullOrEmpty(price)
            || string.IsNullOrEmpty(currency))
            return;
        mIAPStoredHistory[playerID] = new OrderTag(orderId, receiptData, price, currency);
        SerializeData();
    }
    /// <summary>
    /// Saves even when the player had no entry, rewriting the stored text from the current map.
    /// </summary>
    public void RemoveOneTransaction(string playerID)
    {
        if (mIAPStoredHistory.ContainsKey(playerID))
        {
            mIAPStoredHistory.Remove(playerID);
        }
        SerializeData();
    }
    /// <summary>
    /// Returns true only when the player has a non-null pending order. A null entry is dropped from
    /// the map here, but the stored text is not rewritten.
    /// </summary>
    public bool RemainingOld(string playerID)
    {
        if (mIAPStoredHistory.ContainsKey(playerID))
        {
            if (mIAPStoredHistory[playerID] != null) return true;
            else
            {
                mIAPStoredHistory.Remove(playerID);
                return false;
            }
        }
        return false;
    }
    #endregion

    #region properties
    public Dictionary<string, OrderTag> IAPStoredHistory { get{ return mIAPStoredHistory; } }
    #endregion 

    #region helper

	/// <summary>
	/// Joins already-serialized JSON items into a "list" array inside a root object, one item per
	/// line, with a comma after every item except the last. Items are inserted verbatim, so each
	/// must already be valid JSON. Example: items A and B give the lines "{", "\"list\":[", "A,",
	/// "B", "]", "}".
	/// </summary>
	public static string ToJsonListStr(List<string> sourceData)
    {
        var sb = new StringBuilder();
        sb.AppendLine("{");
        sb.AppendLine("\"list\":[");
        int i = 0;
        foreach (var keyvalue in sourceData)
        {
            if (i < sourceData.Count - 1)
            {
                sb.AppendLine(keyvalue + ",");
            }
            else
            {
                sb.AppendLine(keyvalue);
            }
            i++;
        }
       sb.AppendLine("]");
        sb.AppendLine("}");
        return sb.ToString();
    }

    /// <summary>
    /// Writes a flat JSON object in which every value is a quoted, escaped string. Keys are written
    /// as given, so they must not need escaping. An empty dictionary gives an object with no
    /// members.
    /// </summary>
    public static string ToJsonStr(Dictionary<string, string> sourceData)
    {
        StringBuilder sb = new StringBuilder();
        sb.AppendLine("{");
        int i = 0;
        foreach (var pair in sourceData)
        {
            // The comma goes after every pair except the last. The count of values used here
            // equals the number of pairs.
            if(i < sourceData.Values.Count - 1)
            {
	            sb.AppendLine("\"" + pair.Key + "\": \"" + EscapeJsonValue(pair.Value) + "\",");
			}
			else
			{
				sb.AppendLine("\"" + pair.Key + "\": \"" + EscapeJsonValue(pair.Value) + "\"");
			}
			i++;
        }
        sb.AppendLine("}");
        return sb.ToString();
    }

    /// <summary>
    /// Escapes backslash, quote and the common control characters in their short forms. Null
    /// becomes an empty string, so a null value is written as "" in the JSON.
    /// </summary>
    private static string EscapeJsonValue(string value)
    {
        if (value == null) return string.Empty;
        var sb = new StringBuilder();
        foreach (char c in value)
        {
            switch (c)
            {
                case '\\': sb.Append("\\\\"); break;
                case '"': sb.Append("\\\""); break;
                case '\n': sb.Append("\\n"); break;
                case '\r': sb.Append("\\r"); break;
                case '\t': sb.Append("\\t"); break;
                case '\b': sb.Append("\\b"); break;
                case '\f': sb.Append("\\f"); break;
                default:
                    if (c < ' ') sb.Append("\\u" + ((int)c).ToString("x4"));
                    else sb.Append(c);
                    break;
            }
        }
        return sb.ToString();
    }
    #endregion
}
