using UnityEngine;

/// <summary>
/// Forwards shop button clicks to ControlScript, using the parent object's name as the item key.
/// The results variants instead take the text of a Title label under the grandparent, so both
/// layouts must keep those names in the hierarchy.
/// </summary>
public class UpgradeButton : MonoBehaviour {

	public void BuyUpgrade()
	{
		ControlScript.Instance.BuyUpgrade(gameObject.transform.parent.gameObject.name);
	}

	public void RequestBuyCosmetic()
	{
		ControlScript.Instance.RequestBuyCosmetic(gameObject.transform.parent.gameObject.name);
	}

	public void RequestBuyCosmeticResults()
	{
		// FindChild returns null when no child is named Title, and the GetComponent call on it
		// then throws a NullReferenceException.
		ControlScript.Instance.RequestBuyCosmetic(gameObject.transform.parent.transform.parent.FindChild("Title").GetComponent<UILabel>().text);
	}
	
	public void RequestBuyIAP()
	{
		ControlScript.Instance.RequestBuyIAP(gameObject.transform.parent.gameObject.name);
	}
	
	public void BuyIAP()
	{
		ControlScript.Instance.BuyIAP(gameObject.transform.parent.gameObject.name);
	}
	public void PreviewIAP()
	{
		ControlScript.Instance.PreviewIAP(gameObject.transform.parent.gameObject.name);
	}
	public void SelectIAP()
	{
		// Selecting an IAP item goes through UsePremiumColour, keyed by the parent name.
		ControlScript.Instance.UsePremiumColour(gameObject.transform.parent.gameObject.name);
	}
	
	public void SelectDecalResults()
	{
		ControlScript.Instance.UsePremiumColour(gameObject.transform.parent.transform.parent.FindChild("Title").GetComponent<UILabel>().text);
	}

}
