/*
 * Counts as one viewer of its channel number while enabled, registering with a TV channels manager
 * on enable and unregistering on disable.
 */
using UnityEngine;

public class TVChannel : MonoBehaviour
{
	public TVChannelsManager channelsManager;

	public int numChannel;

	private void OnEnable()
	{
		if (channelsManager == null)
		{
			// Searches the scene when no manager is assigned.
			channelsManager = Object.FindObjectOfType<TVChannelsManager>();
		}
		if (channelsManager != null)
		{
			channelsManager.ViewChannel(numChannel);
		}
	}

	private void OnDisable()
	{
		if (channelsManager != null)
		{
			channelsManager.StopViewingChannel(numChannel);
		}
	}
}
