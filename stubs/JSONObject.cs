// Replaces the JSON parsing library that Stage reads the levels with; the parsing is handed on to
// System.Text.Json. Only the members that Stage calls.
using System.Collections.Generic;
using System.Text.Json;

public class JSONObject {
	public List<JSONObject> list = new List<JSONObject>();
	public float n;
	public string str;
	private JsonElement element;

	public JSONObject(string text, int maxDepth, bool storeExcessLevels, bool strict) : this(JsonDocument.Parse(text).RootElement) {
	}

	private JSONObject(JsonElement element) {
		this.element = element;
		switch (element.ValueKind) {
		case JsonValueKind.Array:
			foreach (JsonElement item in element.EnumerateArray()) {
				list.Add(new JSONObject(item));
			}
			break;
		case JsonValueKind.Number:
			n = element.GetSingle();
			break;
		case JsonValueKind.String:
			str = element.GetString();
			break;
		}
	}

	/// <summary>
	/// The named field of an object, or null where there is none.
	/// </summary>
	public JSONObject GetField(string name) {
		if (element.ValueKind == JsonValueKind.Object && element.TryGetProperty(name, out JsonElement field)) {
			return new JSONObject(field);
		}
		return null;
	}

	public override string ToString() {
		return element.GetRawText();
	}
}
