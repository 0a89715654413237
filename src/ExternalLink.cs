/*
 * Opens the configured url when this interface item is activated.
 */
using UnityEngine;

public class ExternalLink : UserInterfaceUtility
{
	public string url;
	
	public override void Activated( int idx )
	{
		Application.OpenURL(url);
	}
}
