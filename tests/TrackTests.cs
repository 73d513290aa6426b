// Track and rider rules: Triangulator, the segments (BezierCollider2D, GenerationLine), CharacterMovement.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class TrackTests : Rider {
	[Theory]
	[InlineData ("0,0 4,0 4,4 0,4", 2, 16)] // convex, counter-clockwise
	[InlineData ("0,4 2,2 4,4 4,0 0,0", 3, 12)] // concave (notch at 2,2), clockwise
	[InlineData ("0,0 4,0", 0, 0)]
	[InlineData ("0,0 1,0 2,0 3,0", 0, 0)] // degenerate: a line
	public void TriangulatorCoversThePolygon(string polygon, int triangles, float area){
		Vector2[] p = polygon.Split (' ').Select (s => s.Split (',')).Select (s => new Vector2 (float.Parse (s [0]), float.Parse (s [1]))).ToArray ();
		// Running on a task with a 2 s limit makes an endless loop fail the test instead of
		// hanging it.
		Task<int[]> run = Task.Run (() => new Triangulator (p).Triangulate ());
		Assert.True (run.Wait (2000));
		int[] t = run.Result;
		Assert.Equal (3 * triangles, t.Length);
		// The polygon's area is the sum of its triangles' areas, each half the absolute cross
		// product; for example, the 4×4 square gives two triangles of 8 for a total of 16.
		Assert.Equal (area, Enumerable.Range (0, triangles).Sum (i => {
			Vector2 a = p [t [3 * i]], b = p [t [3 * i + 1]], c = p [t [3 * i + 2]];
			return System.Math.Abs ((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
		}), 3);
	}

	[Fact]
	public void SegmentsKeepTheirShape(){
		Launch ();
		StartRound ();
		GenerationLine gl = GenerationLine.instance;
		BezierCollider2D fake = gl.FakeLineScript;
		int n = Cm.path.Count;
		// The points run from firstPoint to secondPoint, pointsQuantity + 1 in all. The fake line
		// ends where segment 0 starts, its points fill Line[10], and the call leaves the path
		// count unchanged.
		Vector2[] p = fake.calculate2DPoints (4, true, false, false, false, false);
		Assert.Equal (fake.pointsQuantity + 1, p.Length);
		Assert.Equal (fake.firstPoint, p [0]);
		Assert.Equal (fake.secondPoint, p [p.Length - 1]);
		Assert.Equal (gl.createdObjectScript [0].firstPoint, fake.secondPoint);
		Assert.Equal (p, CreateMesh.instance.Line [10]);
		Assert.Equal (n, Cm.path.Count);
		bool flat = false;
		RideTo (() => {
			for (int k = 0; k < 10; k++) {
				BezierCollider2D s = gl.createdObjectScript [k];
				List<Vector2> line = CreateMesh.instance.Line [k];
				// Each line's x values rise strictly, and every flat segment (GroundType 1) is 15
				// units wide.
				Assert.True (line.Skip (1).Zip (line, (b, a) => b.x > a.x).All (up => up));
				if (gl.GroundType [k] == 1) {
					flat = true;
					Assert.Equal (15, s.secondPoint.x - s.firstPoint.x, 3);
				}
			}
			// The rider's path never steps back in x.
			Assert.True (Cm.path.Skip (1).Zip (Cm.path, (b, a) => b.x >= a.x).All (up => up));
			return flat && Cm.count > 400;
		});
	}

	[Fact]
	public void TiltSetsThePoseByBands(){
		Launch ();
		Vector2 o = new Vector2 (1, 1);
		Assert.Equal (45, Cm.calculateAnagle (o, new Vector2 (2, 2)), 3);
		Assert.Equal (-45, Cm.calculateAnagle (o, new Vector2 (2, 0)), 3);
		Assert.Equal (180, Cm.calculateAnagle (o, new Vector2 (0, 1)), 3);
		Assert.Equal (0, Cm.calculateAnagle (o, new Vector2 (4, 1)), 3);
		StartRound ();
		AudioSource[] sound = SoundManager.instance.Sound;
		Assert.False (sound [0].isPlaying || sound [1].isPlaying);
		// acceleration.x * 90 below -10 rises (2), from 11 falls (1), else level (0)
		foreach ((string tilt, int pose) in new[] { ("-0.5", 2), ("-0.11", 0), ("-0.115", 2), ("0.12", 0), ("0.125", 1), ("0", 0) }) {
			Do ("tilt " + tilt);
			Assert.Equal (pose, Cm.CharacterRotation);
			Assert.Equal (pose == 2 ? 45 : pose == 1 ? -45 : 0, Cm.targetRotation);
			Assert.Same (Cm.UpImage [pose == 2 ? 1 : 0], Cm.Up.sprite);
			Assert.Same (Cm.DownImage [pose == 1 ? 1 : 0], Cm.Down.sprite);
			// Rising plays sound 0 and falling plays sound 1.
			if (pose > 0)
				Assert.True (sound [2 - pose].isPlaying);
		}
	}

	[Fact]
	public void MistakesAreForgivenOnlyInTheTutorialWindow(){
		Launch ();
		StartRound ();
		RideTo (() => Cm.count >= 64);
		// Three level frames from count 64 trigger the warning: clouds at 0.05, the character's
		// animation at 0.1 and lightning, without a fall.
		for (int i = 0; i < 500 && Cm.deathCount < 3; i++)
			Do ("tilt 0");
		// the slow-motion warning, no fall
		Assert.False (Cm.death);
		Assert.Equal (0.05f, Cm.Cloud.timeControl);
		Assert.Equal (0.1f, Cm.CharAnim.timeScale);
		Assert.True (Cm.Lighting.isPlaying);
		// Riding well clears the mistakes before count 110 and puts the time back to normal.
		RideTo (() => Cm.deathCount == 0);
		Assert.True (Cm.count < 110);
		Assert.Equal (1, Cm.Cloud.timeControl);
		Assert.False (Cm.Lighting.isPlaying);
		RideTo (() => Cm.count > 130);
		for (int i = 0; i < 100 && Cm.deathCount == 0; i++) {
			Do ("tilt 0"); // one frame level: a mistake at the next
			Ride (0.1f);
		}
		// After count 130, one mistake stays counted through a second of good riding, yet the
		// rider does not fall.
		Ride (1);
		Assert.Equal (1, Cm.deathCount);
		Assert.False (Cm.death);
	}

	[Fact]
	public void TiltingOnFlatGroundCounts(){
		Launch ();
		StartRound ();
		List<int> ground = GenerationLine.instance.GroundType;
		// This stops mid-way along a flat segment, between steps 6 and 14 of its 31, once past
		// count 110.
		RideTo (() => Cm.count > 110 && ground [Cm.count / 31 % 10] == 1 && Cm.count % 31 > 5 && Cm.count % 31 < 15);
		Assert.Equal (0, Cm.deathCount);
		for (int i = 0; i < 10 && !Cm.death; i++)
			Do ("tilt -0.5");
		Assert.True (Cm.death);
	}

	[Fact]
	public void RotationFollowsTheMostFrequentOfFiveSamples(){
		Launch ();
		for (int i = 0; i < 100; i++) {
			// Four of every five samples lean forward (pose 1, -45). Once the window holds enough
			// samples, the majority keeps rotateMain at -45, even on the frames that lean back.
			Do (i % 5 == 0 ? "tilt -0.5" : "tilt 0.5");
			if (i > 10)
				Assert.Equal (-45, Cm.rotateMain);
		}
	}
}
