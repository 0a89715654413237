/*
 * Holds the player's coin total in a PlayerPreferenceInteger created under Player-coinTotal.
 * OpenForBusiness must run before any other call, because it creates the balance. Deposit and
 * Withdrawl only change the value in memory until Save or BroadCast writes it. ClearBalance resets
 * it to 1 and saves.
 */
using UnityEngine;

public static class VirtualBank
{
	public static PlayerPreferenceInteger balance;

	//if bank fails to open things will behave badly
	public static void OpenForBusiness()
	{
		balance = new PlayerPreferenceInteger();
		balance.CreateItem("Player-coinTotal");
		balance.LoadItem();
	}

	public static void ClearBalance()
	{
		balance.Clear();
		balance.item = 1;
		balance.SaveItem();
	}

	public static void Deposit(int more)
	{
		balance.item+=more;
	}
	public static void Withdrawl(int less)
	{
		balance.item-=less;
	}
	public static void Save()
	{
		balance.SaveItem();
	}

	public static void BroadCast()
	{
		balance.SaveItem();
		// Saves before sending, so listeners of bankBalance see the same value that was stored.
		Messenger<int>.Invoke("bankBalance",balance.item);
	}
}
