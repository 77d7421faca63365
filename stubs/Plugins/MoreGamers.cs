// Stand-in for the MoreGamers banner plugin: no banner is shown; banner() at once raises
// OnBannerReceived with the local placeholder "about:blank" as its click URL (nothing is fetched).
using System;
using UnityEngine;

namespace MG.Enums
{
	public enum BannerSize { smartBanner }
}

namespace MG.Events
{
	public class EventBannerArgs : EventArgs
	{
		public string ClickURL { get; private set; }
		public EventBannerArgs(string clickURL) { ClickURL = clickURL; }
	}
}

public class MoreGamers
{
	public const string PlaceholderURL = "about:blank";

	static readonly MoreGamers instance = new MoreGamers();
	public static MoreGamers Instance { get { return instance; } }

	public static event EventHandler<MG.Events.EventBannerArgs> OnBannerReceived;

	static MoreGamers() { Player.OnReset(() => { OnBannerReceived = null; }); }

	public void banner(MG.Enums.BannerSize size)
	{
		Debug.Log("MoreGamers: banner " + size);
		EventHandler<MG.Events.EventBannerArgs> received = OnBannerReceived;
		if (received != null) received(this, new MG.Events.EventBannerArgs(PlaceholderURL));
	}
}
