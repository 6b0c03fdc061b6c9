using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;

/// <summary>
/// Second minijson serializer for objects.
/// </summary>
public static class MiniJSONSerializer
{
	/// <summary>
	/// Serializes the object.
	/// </summary>
	/// <returns>The object serialized</returns>
	/// <param name="obj">Input object</param>
	public static string SerializeObject(object obj)
	{
		// make dictionary
		Dictionary<string, object> data = new Dictionary<string, object> ();
		
		// lets get fields
		Type t = obj.GetType ();

		// Only public instance fields are written; properties and private fields are left out of
		// the output.
		foreach (var f in t.GetFields().Where(f => !f.IsStatic))
		{
			// Any field type other than string, float, int, double, long or bool is serialized
			// recursively and stored as an already-encoded JSON string, not a nested object; null
			// stays null.
			Type ft = f.FieldType;
			
			// encode values
			if(ft == typeof(string) || ft == typeof(float) || ft == typeof(int) || ft == typeof(double) || ft == typeof(long) || ft == typeof(bool))
				data.Add(ProcessFieldName(f.Name), f.GetValue(obj));
			else
				data.Add(ProcessFieldName(f.Name), f.GetValue(obj) == null ? null : SerializeObject(f.GetValue(obj)));
		}
		
		// return serialized
		return Json.Serialize(data);
	}

	/// <summary>
	/// Reformat field name. ("MyField" -> "_my_field")
	/// </summary>
	/// <returns>The changed field name</returns>
	/// <param name="name">Original field name</param>
	static string ProcessFieldName(string name)
	{
		string ret = string.Empty;
		
		foreach (char c in name) {
			// Every capital letter gets an underscore, so a leading capital yields a leading
			// underscore: "MyField" becomes "_my_field".
			if (char.IsUpper (c)) {
				ret += "_";
			}
			
			ret += c;
		}
		
		return ret.ToLower ();
	}
}
