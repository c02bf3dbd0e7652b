/*
 * A coach point; PlayerTrainManager follows connected_items[1] from it to the next.
 */
using UnityEngine;

public class CompartmentController : TrackItem {
	public TrackItem[] connected_items = new TrackItem[2];
	public Direction direction;
	public float current_position;
}
