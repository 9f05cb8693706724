/*
 * Keeps a viewer count per channel and shows each channel group only while its count is above
 * zero.
 */
using UnityEngine;

public class TVChannelsManager : MonoBehaviour
{
	public GameObject[] tvChannelsGroup;

	private int[] channelViewers;

	public void ViewChannel(int numChannel)
	{
		// numChannel must be within tvChannelsGroup's length; for example, two viewers of channel
		// 1 keep group 1 active until both stop.
		channelViewers[numChannel]++;
		UpdateChannelsGroup();
	}

	public void StopViewingChannel(int numChannel)
	{
		channelViewers[numChannel]--;
		UpdateChannelsGroup();
	}

	private void UpdateChannelsGroup()
	{
		for (int i = 0; i < tvChannelsGroup.Length; i++)
		{
			tvChannelsGroup[i].SetActive(channelViewers[i] > 0);
		}
	}

	private void Awake()
	{
		// Sized from tvChannelsGroup here; ViewChannel needs this array to exist before it is
		// called.
		channelViewers = new int[tvChannelsGroup.Length];
	}

	private void Start()
	{
		UpdateChannelsGroup();
	}
}
