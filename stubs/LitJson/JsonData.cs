// Stand-in for the LitJson library (plain .NET, written from this project's callers): hands on to System.Text.Json.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
	public static class JsonMapper
	{
		// 数据文件带 BOM：去掉开头的 BOM 和空白；无法解析时抛出异常（UpdateController 据此报“数据解析出错”）
		public static JsonData ToObject(string json)
		{
			var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
			using (var doc = JsonDocument.Parse(json.TrimStart('\uFEFF', ' ', '\t', '\r', '\n'), options))
				return JsonData.From(doc.RootElement);
		}
	}

	// 对象（保持键的顺序）、数组或标量；JSON 的 null 读成 null
	public class JsonData : IEnumerable<JsonData>
	{
		List<string> keys;
		Dictionary<string, JsonData> members;
		List<JsonData> items;
		string text;

		internal static JsonData From(JsonElement e)
		{
			// Objects and arrays keep their raw JSON here and booleans read true or false, whereas
			// LitJson's ToString gives "JsonData object", "JsonData array", True or False.
			var d = new JsonData { text = e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText() };
			switch (e.ValueKind)
			{
				case JsonValueKind.Null:
				case JsonValueKind.Undefined:
					return null;
				case JsonValueKind.Object:
					d.keys = new List<string>();
					d.members = new Dictionary<string, JsonData>();
					foreach (var p in e.EnumerateObject())
					{
						if (!d.members.ContainsKey(p.Name)) d.keys.Add(p.Name);
						d.members[p.Name] = From(p.Value);
					}
					break;
				case JsonValueKind.Array:
					d.items = new List<JsonData>();
					foreach (var x in e.EnumerateArray()) d.items.Add(From(x));
					break;
			}
			return d;
		}

		public bool IsObject { get { return members != null; } }

		public ICollection<string> Keys { get { return keys ?? new List<string>(); } }

		// 缺少的键给 null
		public JsonData this[string key]
		{
			// A missing key gives null here, whereas LitJson throws KeyNotFoundException.
			get { JsonData v; return members != null && members.TryGetValue(key, out v) ? v : null; }
		}

		public JsonData this[int index] { get { return items[index]; } }

		// 数组给出各元素，对象给出各值
		public IEnumerator<JsonData> GetEnumerator()
		{
			if (items != null) return items.GetEnumerator();
			return (keys ?? new List<string>()).ConvertAll(k => members[k]).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

		// 标量给出其值（字符串不带引号，数字照原文）；对象、数组给出其 JSON 原文
		public override string ToString() { return text; }
	}
}
