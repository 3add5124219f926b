// Stand-in for the deltaDNA SDK's EventBuilder: collects event parameters; only the members the game calls.

using System.Collections.Generic;

namespace DeltaDNA
{
	public class EventBuilder
	{
		readonly Dictionary<string, object> m_params = new Dictionary<string, object>();

		/// <summary>
		/// Adding a key again replaces its value. A null value is kept as null.
		/// </summary>
		public EventBuilder AddParam(string key, object value)
		{
			m_params[key] = value;
			return this;
		}

		/// <summary>
		/// A new dictionary on every call. A ProductBuilder or EventBuilder value is replaced by its
		/// own ToDictionary().
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> entry in m_params)
			{
				object value = entry.Value;
				ProductBuilder product = value as ProductBuilder;
				EventBuilder nested = value as EventBuilder;
				if (product != null)
				{
					value = product.ToDictionary();
				}
				else if (nested != null)
				{
					value = nested.ToDictionary();
				}
				result[entry.Key] = value;
			}
			return result;
		}
	}
}
