/*
 * Answers whether a given lock value counts as unlocked.
 */
using UnityEngine;

public interface VirtualPurchaseLock
{	
	bool IsUnlock(int lockUntil);
}
