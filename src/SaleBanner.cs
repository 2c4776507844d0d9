/*
 * Plain data holder for one sale banner: its theme and sale type, the quantities and prices before
 * and after the sale, its time window, click behaviour, store targets and display state. The
 * constructor sets neutral defaults, such as zero quantities and prices, a zero expiry, a
 * multiplier of 1 and both times at the current local time.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SaleBanner
{
	public BannerTheme bannerTheme;
	public SaleType saleType;

	public int origQuantity;
	public int finalQuantity;

	public int coinQuantity;
	public int candyQuantity;
	
	public float origPrice;
	public float finalPrice;
	
	public DateTime  startTime;
	public DateTime  endTime;
	public TimeSpan  expiryTime; 
	
	public bool vipOnly;
	public SaleClickAction clickAction;

	public IAPItems iapItemId;
	public bool directStore;
	/// <summary>
	/// The field initialiser and the constructor both produce an empty list, so the list is never
	/// null after construction.
	/// </summary>
	public List<int> storeIndex = new List<int>();
	
	public bool showBanner;	
	
	public string metaData;
	
	public float saleMx;

	public bool isSaleOn;

	public GameObject bannerGO;

	public string bannerUrl;

	public bool isInIAPLimit;
	
	public SaleBanner()
	{
		bannerTheme = BannerTheme.CandySale;
		saleType = SaleType.CandyExtra;
		
		origQuantity = 0;
	    finalQuantity = 0;
	
		origPrice = 0.0f;
	    finalPrice = 0.0f;
	
	    startTime = System.DateTime.Now;
	    endTime = System.DateTime.Now;
	    
	    expiryTime = new TimeSpan(0,0,0);
		
		vipOnly = false;
		clickAction = SaleClickAction.CandyStore;
	
	    iapItemId = IAPItems.None;
	    directStore = false;
		storeIndex = new List<int>();
		
		metaData = string.Empty;
		
		saleMx = 1.0f;

		coinQuantity = 0;
		candyQuantity = 0;

		isSaleOn = false;

		bannerUrl = string.Empty;
		// isInIAPLimit is the only boolean the constructor sets to true; every other flag starts
		// false.
		isInIAPLimit = true;
	}  
}
