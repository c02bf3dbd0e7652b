using System.Collections.Generic;
using UnityEngine;

public class TrackManager : MonoBehaviour {
	public List<TrackItem> trackItems = new List<TrackItem>();

	public void AddTrackItem(TrackItem item) {
		trackItems.Add(item);
	}

	public void removeTrackItem(TrackItem item) {
		trackItems.Remove(item);
	}
}
