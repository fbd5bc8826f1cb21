// Stand-in for SimpleJSON (Bunny83): JSON.Parse and the read side of JSONNode, parsing handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
	public static class JSON
	{
		public static JSONNode Parse(string aJSON) { return JSONNode.Parse(aJSON); }
	}

	// A node wraps one JSON value; a node for a missing key has none (Value "", string null, AsInt 0).
	public class JSONNode
	{
		internal JsonElement e;
		internal bool has;

		public static JSONNode Parse(string aJSON)
		{
			using (JsonDocument d = JsonDocument.Parse(aJSON, new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip }))
				return Wrap(d.RootElement.Clone());
		}

		static JSONNode Wrap(JsonElement v)
		{
			JSONNode n = v.ValueKind == JsonValueKind.Object ? new JSONClass() : new JSONNode();
			n.e = v;
			n.has = true;
			return n;
		}

		public JSONNode this[string aKey]
		{
			get
			{
				JsonElement v;
				return has && e.ValueKind == JsonValueKind.Object && e.TryGetProperty(aKey, out v) ? Wrap(v) : new JSONNode();
			}
		}

		// Strings unquoted, numbers and true/false/null as written, objects and arrays "".
		public string Value
		{
			get
			{
				if (!has || e.ValueKind == JsonValueKind.Object || e.ValueKind == JsonValueKind.Array) return "";
				return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
			}
		}

		public int AsInt
		{
			get { int v; return int.TryParse(Value, out v) ? v : 0; }
		}

		// The items of an array or the values of an object.
		public IEnumerable<JSONNode> Childs
		{
			get
			{
				if (has && e.ValueKind == JsonValueKind.Array)
					foreach (JsonElement c in e.EnumerateArray()) yield return Wrap(c);
				else if (has && e.ValueKind == JsonValueKind.Object)
					foreach (JsonProperty p in e.EnumerateObject()) yield return Wrap(p.Value);
			}
		}

		public override string ToString() { return has ? e.GetRawText() : ""; }

		public static implicit operator string(JSONNode d) { return d == null || !d.has ? null : d.Value; }
	}

	public class JSONClass : JSONNode
	{
	}
}
