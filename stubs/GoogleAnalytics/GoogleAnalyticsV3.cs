// Stand-in for the Google Analytics v3 plugin (global GoogleAnalyticsV3 component and the EventHitBuilder,
// ItemHitBuilder and TransactionHitBuilder it takes), written from GAManager's callers: LogEvent, LogScreen,
// LogItem, LogTransaction, StartSession, StopSession, DispatchHits, and the builders' fluent Set... calls.
// Nothing is sent anywhere: each hit prints a line "[GA] ...".
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	int m_pending;

	public void StartSession() { Hit("session start"); }
	public void StopSession() { Hit("session stop"); }
	public void LogScreen(string title) { Hit("screen " + title); }
	public void LogEvent(EventHitBuilder builder) { Hit("event " + builder); }
	public void LogItem(ItemHitBuilder builder) { Hit("item " + builder); }
	public void LogTransaction(TransactionHitBuilder builder) { Hit("transaction " + builder); }

	/// <summary>
	/// Only prints how many hits were logged since the last call and sets the count back to 0; the
	/// plugin's DispatchHits hands queued hits to the platform tracker to send.
	/// </summary>
	public void DispatchHits()
	{
		Console.WriteLine("[GA] dispatched " + m_pending + " hits");
		m_pending = 0;
	}

	void Hit(string text)
	{
		m_pending++;
		Console.WriteLine("[GA] " + text);
	}
}

/// <summary>Fields set by name, printed in the order they were set.</summary>
public abstract class GAHitBuilder<T> where T : GAHitBuilder<T>
{
	readonly List<KeyValuePair<string, object>> m_fields = new List<KeyValuePair<string, object>>();

	protected T Set(string field, object value)
	{
		m_fields.RemoveAll(f => f.Key == field);
		m_fields.Add(new KeyValuePair<string, object>(field, value));
		return (T)this;
	}

	public override string ToString()
	{
		var parts = new List<string>();
		foreach (var f in m_fields) parts.Add(f.Key + "=" + f.Value);
		return "{" + string.Join(", ", parts) + "}";
	}
}

public class EventHitBuilder : GAHitBuilder<EventHitBuilder>
{
	public EventHitBuilder SetEventCategory(string category) { return Set("category", category); }
	public EventHitBuilder SetEventAction(string action) { return Set("action", action); }
	public EventHitBuilder SetEventLabel(string label) { return Set("label", label); }
	public EventHitBuilder SetEventValue(long value) { return Set("value", value); }
}

public class ItemHitBuilder : GAHitBuilder<ItemHitBuilder>
{
	public ItemHitBuilder SetTransactionID(string id) { return Set("transaction", id); }
	public ItemHitBuilder SetName(string name) { return Set("name", name); }
	public ItemHitBuilder SetSKU(string sku) { return Set("sku", sku); }
	public ItemHitBuilder SetCategory(string category) { return Set("category", category); }
	public ItemHitBuilder SetPrice(double price) { return Set("price", price); }
	public ItemHitBuilder SetQuantity(long quantity) { return Set("quantity", quantity); }
	public ItemHitBuilder SetCurrencyCode(string code) { return Set("currency", code); }
}

public class TransactionHitBuilder : GAHitBuilder<TransactionHitBuilder>
{
	public TransactionHitBuilder SetTransactionID(string id) { return Set("transaction", id); }
	public TransactionHitBuilder SetAffiliation(string affiliation) { return Set("affiliation", affiliation); }
	public TransactionHitBuilder SetRevenue(double revenue) { return Set("revenue", revenue); }
	public TransactionHitBuilder SetTax(double tax) { return Set("tax", tax); }
	public TransactionHitBuilder SetShipping(double shipping) { return Set("shipping", shipping); }
	public TransactionHitBuilder SetCurrencyCode(string code) { return Set("currency", code); }
}
