/*
 * Receives a catalog asset together with its index and product name.
 */
using UnityEngine;

public interface CatalogListener
{
	void GotItem (GameObject asset, int idx, string productName);
}
