// Stand-in for the deltaDNA SDK's ProductBuilder: describes what a transaction spent or received; only the members the game calls.

using System.Collections.Generic;

namespace DeltaDNA
{
	/// <summary>
	/// ToDictionary gives, for what was added:
	/// "realCurrency": {"realCurrencyType": string, "realCurrencyAmount": int} and
	/// "virtualCurrencies": [{"virtualCurrency": {"virtualCurrencyName": string,
	/// "virtualCurrencyType": string, "virtualCurrencyAmount": int}}, ...].
	/// </summary>
	public class ProductBuilder
	{
		Dictionary<string, object> m_realCurrency;
		readonly List<Dictionary<string, object>> m_virtualCurrencies = new List<Dictionary<string, object>>();

		/// <summary>
		/// A second call replaces the first.
		/// </summary>
		public ProductBuilder AddRealCurrency(string currencyType, int currencyAmount)
		{
			m_realCurrency = new Dictionary<string, object>();
			m_realCurrency["realCurrencyType"] = currencyType;
			m_realCurrency["realCurrencyAmount"] = currencyAmount;
			return this;
		}

		/// <summary>
		/// Each call adds one more entry.
		/// </summary>
		public ProductBuilder AddVirtualCurrency(string currencyName, string currencyType, int currencyAmount)
		{
			Dictionary<string, object> currency = new Dictionary<string, object>();
			currency["virtualCurrencyName"] = currencyName;
			currency["virtualCurrencyType"] = currencyType;
			currency["virtualCurrencyAmount"] = currencyAmount;
			m_virtualCurrencies.Add(currency);
			return this;
		}

		/// <summary>
		/// A new dictionary on every call.
		/// </summary>
		public Dictionary<string, object> ToDictionary()
		{
			Dictionary<string, object> result = new Dictionary<string, object>();
			if (m_realCurrency != null)
			{
				result["realCurrency"] = new Dictionary<string, object>(m_realCurrency);
			}
			if (m_virtualCurrencies.Count > 0)
			{
				List<object> list = new List<object>();
				foreach (Dictionary<string, object> currency in m_virtualCurrencies)
				{
					Dictionary<string, object> wrapper = new Dictionary<string, object>();
					wrapper["virtualCurrency"] = new Dictionary<string, object>(currency);
					list.Add(wrapper);
				}
				result["virtualCurrencies"] = list;
			}
			return result;
		}
	}
}
