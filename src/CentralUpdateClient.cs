/*
 * Object ticked by a central updater and handed the elapsed time.
 */
using UnityEngine;

public interface CentralUpdateClient
{
	void CentralUpdate(float timePassed);
}
