/*
 * Changes the player's two currencies, souls and ectoplasm, in the shared PlayerData and asks
 * DataController to save after every change. Purchases send a purchase event to the Kochava
 * tracker, with the currency id as its name and the item as content id, before subtracting the
 * price. Grants and real-money purchases add the amount without tracking.
 */
using UnityEngine;

public class EconomyController : CnCController {
	
	public const string SOULS_CURRENCY_ID = "Soul";
	public const string ECTOPLASM_CURRENCY_ID = "Ectoplasm";


	public EconomyController ()
	{}

	public override void initialize ()
	{
		base.initialize ();

	}


	public void purchaseUsingSouls(int p_price, string p_itemType, string p_item)
	{
		Kochava.Event e = new Kochava.Event(Kochava.EventType.Purchase);        

		e.name = SOULS_CURRENCY_ID;
		e.price = p_price;
		e.contentId = p_item;
		
		Kochava.Tracker.SendEvent (e);
		
		PlayerData data = m_dataController.playerData;
		data.souls -= p_price;
		// save can skip in some game states; the changed balance then persists with a later
		// autosave.
		m_dataController.save ();
	}

	public void purchaseUsingEctoplasm(int p_price, string p_itemType, string p_item)
	{
		// Kochava
		Kochava.Event e = new Kochava.Event(Kochava.EventType.Purchase);     
		e.name = ECTOPLASM_CURRENCY_ID;
		e.price = p_price;
		e.contentId = p_item;
		
		Kochava.Tracker.SendEvent (e);
		
		PlayerData data = m_dataController.playerData;
		data.ectoplasm -= p_price;
		m_dataController.save ();
	}

	public void giveSoulCurrency(int p_amount, string p_reason)
	{
		PlayerData data = m_dataController.playerData;
		data.souls += p_amount;
		m_dataController.save ();
	}

	public void giveEcoplasmCurrency(int p_amount, string p_reason)
	{
		PlayerData data = m_dataController.playerData;
		data.ectoplasm += p_amount;
		m_dataController.save ();
	}

	public void realMoneyPurchaseSouls(int p_amount)
	{
		// Goes through the same path as any soul grant, tagged "IAP".
		giveSoulCurrency (p_amount, "IAP");
	}
}
