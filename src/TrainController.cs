using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The engine's point on the track. It keeps the track items ahead of it, nearest first, and
/// crosses them as it passes; a crossed signal is told so.
/// </summary>
public class TrainController : TrackItem {
	public TrackItem[] connected_items = new TrackItem[2];
	public Direction direction;
	List<TrackItem> nextTrackItems = new List<TrackItem>();

	/// <summary>
	/// Forgets the items ahead, so they are found again from the train's new place or direction.
	/// </summary>
	public void FlushNextTrackItems() {
		nextTrackItems.Clear();
	}

	public void reverseTrain() {
		Game.trainManager.SwappingTrainOnepoint(this);
	}

	/// <summary>
	/// Called after the train moved: every item whose position the engine has reached is crossed.
	/// </summary>
	public void CheckTrackItems() {
		if (nextTrackItems.Count == 0) {
			FindNextTrackItems();
		}
		while (nextTrackItems.Count > 0 && Ahead(nextTrackItems[0]) <= 0) {
			TrackItem item = nextTrackItems[0];
			nextTrackItems.RemoveAt(0);
			if (item.GetComponent<SignalController>() != null) {
				item.GetComponent<SignalController>().crossedSignal(this);
			}
		}
	}

	// How far ahead of the engine the item is, in the direction of travel.
	float Ahead(TrackItem item) {
		float d = item.track_position - track_position;
		return direction == Direction.forward ? d : -d;
	}

	void FindNextTrackItems() {
		foreach (TrackItem item in GameController.trackManager.trackItems) {
			if (item.trackItemType == TrackItemType.Signal && Ahead(item) > 0) {
				nextTrackItems.Add(item);
			}
		}
		nextTrackItems.Sort((a, b) => Ahead(a).CompareTo(Ahead(b)));
	}
}
