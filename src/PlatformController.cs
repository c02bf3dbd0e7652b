/*
 * A platform on the track; GameController turns its direction toward the last station.
 */
using UnityEngine;

public class PlatformController : TrackItem {
	public Direction direction;
}
