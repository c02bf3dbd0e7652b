/*
 * Starts the TrackSet0 scene on a new device and adds four DoorScript objects, one for each
 * combination of the clockwise and right flags. It then drives them with the O and C keys through
 * Play, waiting four seconds after each key so the movement has ended before positions are
 * compared exactly.
 */
using UnityEngine;
using Xunit;

public class DoorTests
{
	// Each door kind opens along its two legs on O and comes back on C.
	[Fact]
	public void DoorsOpenOnOAndCloseOnC()
	{
		Play.NewDevice();
		Play.Start("TrackSet0", 1);
		var kinds = new (bool clockwise, bool right, float dx, float dy)[] {
			(true, true, -0.04f, 0.53f), (true, false, 0.04f, -0.53f),
			(false, true, -0.04f, -0.53f), (false, false, 0.04f, 0.53f) };
		var doors = new DoorScript[4];
		for (int i = 0; i < 4; i++)
		{
			doors[i] = new GameObject("door" + i).AddComponent<DoorScript>();
			doors[i].clockwise = kinds[i].clockwise;
			doors[i].right = kinds[i].right;
		}
		Play.Do("key O");
		Play.Do("wait 4");
		for (int i = 0; i < 4; i++)
			Assert.Equal(new Vector3(kinds[i].dx, kinds[i].dy, 0), doors[i].transform.localPosition);
		Play.Do("key C");
		Play.Do("wait 4");
		for (int i = 0; i < 4; i++)
			Assert.Equal(Vector3.zero, doors[i].transform.localPosition);
	}
}
