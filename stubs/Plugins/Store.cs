// Stand-in for the in-app billing store: prices come from Plugins/products.txt (id TAB price text a line); purchases answer unpaid.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Store
{
	// Only tests set this, to make purchases answer paid. Player.Reset puts it back to false.
	public static bool paid;

	static Dictionary<string, string> prices;

	static Store() { Player.OnReset(() => { paid = false; }); }

	// Whether the product list could be read.
	public static bool ready { get { return Products().Count > 0; } }

	// The price text of a product, or null when the id is not in the list.
	public static string GetPrice(string id)
	{
		string price;
		return id != null && Products().TryGetValue(id, out price) ? price : null;
	}

	// Answers at once through done and the return value: true only when the id is known and paid is set.
	public static bool Purchase(string id, Action<bool> done)
	{
		bool result = GetPrice(id) != null && paid;
		Debug.Log("Store: purchase " + id + " -> " + (result ? "paid" : "not paid"));
		if (done != null) done(result);
		return result;
	}

	static Dictionary<string, string> Products()
	{
		if (prices != null) return prices;
		prices = new Dictionary<string, string>();
		string file = Path.Combine(AppContext.BaseDirectory, "Plugins", "products.txt");
		if (!File.Exists(file))
		{
			Debug.LogWarning("Store: product list not found: " + file);
			return prices;
		}
		foreach (string line in File.ReadAllLines(file))
		{
			int tab = line.IndexOf('\t');
			if (tab <= 0) continue;
			prices[line.Substring(0, tab).Trim()] = line.Substring(tab + 1).Trim();
		}
		return prices;
	}
}
