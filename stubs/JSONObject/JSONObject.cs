// Replacement for the JSONObject library, handing the parsing on to Newtonsoft.Json; only the members
// that TranslationManager calls.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class JSONObject
{
	readonly JToken m_token;

	public JSONObject(string text)
	{
		if (string.IsNullOrWhiteSpace(text))
		{
			m_token = JValue.CreateNull();
			return;
		}
		JsonTextReader reader = new JsonTextReader(new StringReader(text));
		reader.DateParseHandling = DateParseHandling.None;
		m_token = JToken.ReadFrom(reader);
	}

	JSONObject(JToken token)
	{
		m_token = token;
	}

	/// <summary>
	/// The field of an object; null when it is absent or this value is not an object.
	/// </summary>
	public JSONObject GetField(string name)
	{
		JObject obj = m_token as JObject;
		JToken value;
		return obj != null && obj.TryGetValue(name, out value) ? new JSONObject(value) : null;
	}

	/// <summary>
	/// The elements of an array or the values of an object, in order.
	/// </summary>
	public List<JSONObject> list
	{
		get
		{
			List<JSONObject> items = new List<JSONObject>();
			if (m_token is JObject)
			{
				foreach (JProperty p in ((JObject)m_token).Properties()) items.Add(new JSONObject(p.Value));
			}
			else if (m_token is JArray)
			{
				foreach (JToken t in (JArray)m_token) items.Add(new JSONObject(t));
			}
			return items;
		}
	}

	public List<string> keys
	{
		get
		{
			List<string> names = new List<string>();
			if (m_token is JObject)
			{
				foreach (JProperty p in ((JObject)m_token).Properties()) names.Add(p.Name);
			}
			return names;
		}
	}

	public int Count
	{
		get { return list.Count; }
	}

	/// <summary>
	/// The value as compact JSON: a string comes back quoted and escaped.
	/// </summary>
	public override string ToString()
	{
		return m_token.ToString(Formatting.None);
	}
}
