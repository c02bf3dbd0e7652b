// Stand-in for the third-party AdMob plug-in (not the real one): nothing is loaded or drawn; a shown interstitial is printed to standard output.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum GADBannerSize { SMART_BANNER }

public class AndroidAdMobController
{
	public string BannerUnitId { get; private set; }
	public string InterstitialUnitId { get; private set; }
	public bool IsInited { get; private set; }
	public readonly List<string> Keywords = new List<string>();
	int bannerCount;

	public void Init(string unitId)
	{
		BannerUnitId = unitId;
		IsInited = true;
	}

	public GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
	{
		return new GoogleMobileAdBanner(++bannerCount, BannerUnitId, anchor, size);
	}

	public void SetInterstisialsUnitID(string unitId) { InterstitialUnitId = unitId; }

	public void AddKeyword(string keyword) { Keywords.Add(keyword); }

	public void LoadInterstitialAd() { }

	public void ShowInterstitialAd()
	{
		UnityEngine.StandInPlayer.Out.WriteLine("Ad: interstitial shown (unit " + InterstitialUnitId + ")");
	}
}

// A banner that holds its unit id and place and shows nothing; it never loads, so its events are never raised.
public class GoogleMobileAdBanner
{
	public readonly int id;
	public readonly string UnitId;
	public readonly TextAnchor anchor;
	public readonly GADBannerSize size;
	public bool IsOnScreen { get; private set; }

	public event Action<GoogleMobileAdBanner> OnLoadedAction;
	public event Action<GoogleMobileAdBanner> OnFailedLoadingAction;

	public GoogleMobileAdBanner(int id, string unitId, TextAnchor anchor, GADBannerSize size)
	{
		this.id = id; UnitId = unitId; this.anchor = anchor; this.size = size;
	}

	public void Show() { IsOnScreen = true; }
	public void Hide() { IsOnScreen = false; }
	public void Refresh() { }
}
