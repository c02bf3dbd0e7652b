using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The items on the track, kept in order of their track position.
/// </summary>
public class TrackManager : MonoBehaviour {
	public List<TrackItem> trackItems = new List<TrackItem>();

	public void AddTrackItem(TrackItem item) {
		int i = 0;
		while (i < trackItems.Count && trackItems[i].track_position <= item.track_position) {
			i++;
		}
		trackItems.Insert(i, item);
	}

	public void removeTrackItem(TrackItem item) {
		trackItems.Remove(item);
	}
}
