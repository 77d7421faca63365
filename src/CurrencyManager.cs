/*
 * The credits wallet and the front of the in-app store. Credits live in PlayerPrefs
 * "PlayerCurrency"; prices and purchases are asked of the store. A paid purchase grants what its
 * product id names; an unpaid one shows the error of the page it came from. DailyLogin pays once
 * a calendar day, more for each day in a row.
 */
using System;
using System.Globalization;
using UnityEngine;

public class CurrencyManager : MonoBehaviour
{
	public static CurrencyManager Instance;

	// Balance labels on the menus, refreshed by UpdateCurrency.
	public UILabel[] balanceLabels;
	public UILabel dailyRewardLabel;

	public int dailyReward = 10;
	public int maxLoginChain = 5;

	const string DateFormat = "M/d/yyyy h:mm:ss tt";

	void Awake()
	{
		Instance = this;
	}

	public int CheckBalance()
	{
		return PlayerPrefs.GetInt("PlayerCurrency");
	}

	public void Deposit(int amount)
	{
		PlayerPrefs.SetInt("PlayerCurrency", CheckBalance() + amount);
		UpdateCurrency();
	}

	public void Withdraw(int amount)
	{
		PlayerPrefs.SetInt("PlayerCurrency", CheckBalance() - amount);
		UpdateCurrency();
	}

	public void UpdateCurrency()
	{
		foreach (UILabel label in balanceLabels)
			if (label) label.text = CheckBalance().ToString();
	}

	public bool UnlockedAll()
	{
		return PlayerPrefs.GetString("UnlockedAll") == "true";
	}

	// The store's price text, "" for a product the store does not sell, "Store error" when the
	// store can't be reached.
	public string GetIAPCost(string productId, bool shopItem)
	{
		if (!Store.ready) return "Store error";
		return Store.GetPrice(productId) ?? string.Empty;
	}

	public void BuyIAP(string productId, bool shopItem)
	{
		Store.Purchase(productId, delegate(bool paid) {
			if (paid) Grant(productId);
			else PurchaseFailed(productId, shopItem);
		});
	}

	void Grant(string productId)
	{
		if (productId == "unlockpremium") {
			PlayerPrefs.SetString("UnlockedPremiumVersion", "true");
			ControlScript.Instance.unlockedPremiumVersion = true;
			ControlScript.Instance.SetPremiumVersion();
			ControlScript.Instance.RefreshIAPStore();
		} else if (productId == "unlockall") {
			PlayerPrefs.SetString("UnlockedAll", "true");
			OnlineVehicleManager.Instance.UnlockAll();
			ControlScript.Instance.RefreshIAPStore();
			RandomMatchmaker.Instance.RefreshGarage();
		} else if (productId.StartsWith("unlock") || productId == "halloween15") {
			ControlScript.Instance.VehicleBoughtSuccess();
		} else if (productId.EndsWith("credits")) {
			Deposit(int.Parse(productId.Substring(0, productId.Length - "credits".Length)));
		} else if (productId.EndsWith("gold") || productId.EndsWith("silver")) {
			string skin = productId.EndsWith("gold") ? "Gold" : "Silver";
			PlayerPrefs.SetString(productId.Substring(0, productId.Length - skin.Length) + "_" + skin, "True");
			OnlineVehicleManager.Instance.SetColour(ControlScript.Instance.GetVehicleName(), skin);
			ControlScript.Instance.RefreshAppearancePage();
		}
		AnalyticsTracker.Instance.BoughtIAP(productId, int.Parse(new string(Array.FindAll(Store.GetPrice(productId).ToCharArray(), char.IsDigit))));
	}

	void PurchaseFailed(string productId, bool shopItem)
	{
		if (shopItem || productId == "unlockpremium")
			ControlScript.Instance.shopPurchaseError.SetActive(true);
		else if (productId.StartsWith("unlock") || productId == "halloween15")
			PurchaseManager.Instance.ShowFailedPanel("IAP");
		else
			ControlScript.Instance.premiumGaragePurchaseError.SetActive(true);
	}

	// Once a calendar day: the chain grows on the day after the last login and restarts after a gap.
	public void DailyLogin()
	{
		DateTime today = DateTime.Now.Date;
		DateTime last;
		if (!DateTime.TryParseExact(PlayerPrefs.GetString("LastLogin"), DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out last))
			last = DateTime.MinValue;
		if (last.Date == today) return;

		int chain = last.Date == today.AddDays(-1) ? PlayerPrefs.GetInt("LoginChain") + 1 : 1;
		PlayerPrefs.SetInt("LoginChain", chain);
		PlayerPrefs.SetString("LastLogin", today.ToString(DateFormat, CultureInfo.InvariantCulture));

		int reward = dailyReward * Mathf.Min(chain, maxLoginChain);
		Deposit(reward);
		if (dailyRewardLabel) dailyRewardLabel.text = "Day " + chain + "\n" + reward + " credits";
		ControlScript.Instance.DailyLoginPanel.SetActive(true);
	}
}
