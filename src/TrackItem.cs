using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Anything that stands on the track at a distance along it: trains, coaches, platforms, signals.
/// </summary>
public class TrackItem : MonoBehaviour {
	public TrackItemType trackItemType;
	public float track_position;
	public List<TrackItem> subscribed = new List<TrackItem>();

	public int getSubscribedNumber() {
		return subscribed.Count;
	}
}
