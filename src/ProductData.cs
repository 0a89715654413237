/*
 * Holds the data for one purchasable product, including its price and lock details.
 */
using UnityEngine;

public class ProductData {

	public string id;

	public string name;

	public string description;

	public int price;

	public int lockUntil;

	public string lockDescription;
}
