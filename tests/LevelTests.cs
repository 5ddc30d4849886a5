using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : World {
	[Fact]
	public void Mover_GoesThereAndBackPausingLongerAtTheEnds() {
		Load(1);
		Mover mover = Get<Mover>("Saw");
		Transform center = mover.centerObject;
		var stops = new System.Collections.Generic.List<(int point, float pause)>();
		int at = 0;
		float since = 0;
		for (int i = 0; i < 1200 && stops.Count < 5; i++) {
			Host.Step();
			int now = System.Array.FindIndex(mover.movePoints, p => p.position == center.position);
			if (now != at) {
				if (at >= 0) stops.Add((at, Time.time - since));
				since = Time.time;
				at = now;
			}
		}
		Assert.Equal(new[] { 0, 1, 2, 1, 0 }, stops.Select(s => s.point));
		Assert.Equal(new[] { 0.5f, 1f, 0.5f, 1f }, stops.Skip(1).Select(s => (float)System.Math.Round(s.pause, 1)));
	}
}
