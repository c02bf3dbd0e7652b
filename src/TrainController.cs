using UnityEngine;

public class TrainController : TrackItem {
	public TrackItem[] connected_items = new TrackItem[2];
	public Direction direction;

	public void FlushNextTrackItems() {
	}

	public void reverseTrain() {
	}
}
