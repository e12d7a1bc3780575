// Stand-in for the Unity engine's WWWForm: the fields of a POST form, sent as
// application/x-www-form-urlencoded (plain stand-in, not the engine)
using System.Collections.Generic;
using System.Net.Http;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		internal HttpContent ToContent() { return new FormUrlEncodedContent(fields); }
	}
}
