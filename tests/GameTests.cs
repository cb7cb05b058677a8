/*
 * Plays the game through the Host helpers: pressing buttons, tapping, dragging and pinching at
 * screen points, stepping frames or simulated seconds, and reading the screen as text. The tests
 * then check the battle model, the piece, the camera, touch events, social reports and brick
 * shapes. Some tests also read the stub engine's statics directly, such as Social.reportedScores,
 * PlayerPrefs-backed LocalStore and the console the stubs print to. The board is 7 by 7 unit cells
 * centred on the origin, as the grid-position test pins down. So cell 24 is the middle, and adding
 * 7 to a cell moves one row.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Event;
using Common.Touch;
using Play;
using Play.Scene.Impl.Battle;
using Social;
using Social.Impl;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The singletons are static: the tests run one at a time, each from a fresh scene joined by the host.
public class GameTests
{
	private Play.Main mMain;

	public GameTests()
	{
		// The flag is static, so it keeps whatever the last test left; setting it here gives every
		// test the same start.
		AdMob.AdRewardVideoView.IsAdResourcesInited = true;
		mMain = Host.Start();
	}

	private BattleScene Scene => mMain.Scene;
	private BattleModel Model => Scene.Model;
	private Transform CameraTransform => Camera.main.transform;
	private Vector3 PlayerPosition => Scene.Player.position;

	/// <summary>
	/// 0.4 s is long enough for the camera to settle on the round pose, which
	/// StartButtonStartsARound checks right after this call.
	/// </summary>
	private void StartRound()
	{
		Assert.True(Host.Press("start"));
		Host.Wait(0.4f);
	}

	// A tap on the floor of a cell.
	private void TapCell(int position)
	{
		// The screen point comes from the current camera pose, so a tap after orbiting or zooming
		// still lands on the same cell.
		Vector3 point = Camera.main.WorldToScreenPoint(Scene.GetBottom(position));
		Host.Tap(point.x, point.y);
	}

	private List<AddBricksData> RecordDrops()
	{
		List<AddBricksData> drops = new List<AddBricksData>();
		// The listener stays on the model for the rest of the test, so the returned list keeps
		// filling as later drops land.
		Model.AddEventListener(BattleModelEvent.AddBricks, evt => drops.Add((AddBricksData)evt.Data));
		return drops;
	}

	private static void Near(Vector3 expected, Vector3 actual)
	{
		Assert.True(Vector3.Distance(expected, actual) < 0.01f, expected + " != " + actual);
	}

	[Fact]
	public void StartShowsTheBoardAndTheStartButton()
	{
		Host.Wait(1);
		Assert.Equal(24, Model.TargetPosition);
		Near(Scene.GetTop(24), PlayerPosition);
		// The intro pose is one unit above the round's pose, at distance 12 and pitch 45.
		Near(new Vector3(0, 9.485f, -8.485f), CameraTransform.position);
		Assert.Contains("button start", Host.Look());
	}

	[Fact]
	public void StartButtonStartsARound()
	{
		StartRound();
		// 12 · sin 45° ≈ 8.485 gives both the height and the backward offset of the round pose.
		Near(new Vector3(0, 8.485f, -8.485f), CameraTransform.position);
		string screen = Host.Look("brick");
		Assert.Contains("button view", screen);
		Assert.DoesNotContain("button start", screen);
		// The first live object whose name starts with brick is the falling drop; half a second
		// later it must be lower.
		GameObject brick = Object.FindObjectsOfType<GameObject>().First(o => o.name.StartsWith("brick"));
		float height = brick.transform.position.y;
		Host.Wait(0.5f);
		Assert.True(brick.transform.position.y < height);
	}

	[Fact]
	public void TapWalksThePieceAlongThePath()
	{
		StartRound();
		List<int> cells = new List<int>();
		Model.AddEventListener(BattleModelEvent.TargetPositionUpdate, evt => cells.Add(Model.TargetPosition));
		TapCell(38);
		Host.Wait(1);
		// From 24 the path runs one row at a time, 24 → 31 → 38, with one update per step.
		Assert.Equal(new[] { 31, 38 }, cells);
		Near(Scene.GetTop(38), PlayerPosition);

		// A tap during a hop walks on from where that hop ends.
		TapCell(45);
		TapCell(46);
		Host.Wait(0.5f);
		Assert.Equal(46, Model.TargetPosition);

		// Two bricks up from every neighbour: no way there.
		Model.Grid[24] = 2;
		// Every neighbour of 24 is still at height 0, so the piece stays on 46.
		TapCell(24);
		Host.Wait(1);
		Assert.Equal(46, Model.TargetPosition);
		Near(Scene.GetTop(46), PlayerPosition);
	}

	[Fact]
	public void DropLandsAroundThePieceAndEndsTheRound()
	{
		StartRound();
		List<AddBricksData> drops = RecordDrops();
		Host.Wait(3);
		AddBricksData drop = Assert.Single(drops);
		// The drop covers the piece's cell 24 and raises each of its cells to height 1; the grid
		// sum equalling their count shows no other cell changed.
		Assert.Contains(24, drop.positions);
		Assert.All(drop.positions, position => Assert.Equal(1, Model.Grid[position]));
		Assert.Equal(drop.positions.Count, Model.Grid.Sum());
		// One drop gives level 1, as in ModelAddsBricksRevivesOnceAndResets, where each AddBricks
		// call adds one level.
		Assert.Equal(1, Model.Level);
		string screen = Host.Look();
		Assert.Contains("button continue", screen);
		Assert.DoesNotContain("button view", screen);
	}

	[Fact]
	public void CameraOrbitsZoomsAndViewsThePlayer()
	{
		StartRound();
		Vector3 before = CameraTransform.position;
		Host.Drag(300, 600, 100, 0);
		Vector3 released = CameraTransform.position;
		// The camera moves during the drag and keeps moving over the 5 frames after release.
		Assert.True(Vector3.Distance(before, released) > 0.1f);
		Host.Frames(5);
		Assert.True(Vector3.Distance(released, CameraTransform.position) > 0.01f);
		// Turning keeps the distance to the board's middle.
		Assert.Equal(12, CameraTransform.position.magnitude, 2);

		// A pinch of -300 leaves the camera 24 from the middle, and a pinch of 10000 stops at 6.4,
		// the closest it gets.
		Host.Pinch(-300);
		Assert.Equal(24, CameraTransform.position.magnitude, 2);
		Host.Pinch(10000);
		Assert.Equal(6.4f, CameraTransform.position.magnitude, 2);

		// View moves the camera to 6 units from the point one above the piece; a second press
		// returns to the 6.4 distance held before.
		Assert.True(Host.Press("view"));
		Host.Wait(0.35f);
		Assert.Equal(6, Vector3.Distance(PlayerPosition + Vector3.up, CameraTransform.position), 2);
		Assert.True(Host.Press("view"));
		Host.Wait(0.35f);
		Assert.Equal(6.4f, CameraTransform.position.magnitude, 2);
	}

	[Fact]
	public void ContinueRevivesOnceARound()
	{
		StartRound();
		Host.Wait(3);
		Assert.True(Host.Press("continue"));
		// Continue counts one revive and puts the piece back on its target cell.
		Assert.Equal(1, Model.AdReviveCount);
		Near(Scene.GetTop(Model.TargetPosition), PlayerPosition);
		Assert.Contains("button view", Host.Look());
		List<AddBricksData> drops = RecordDrops();
		Host.Wait(3.5f);
		// Only one drop comes in the next 3.5 s, and with the single revive spent the round ends
		// at level 2 with no continue offered.
		Assert.Single(drops);
		string screen = Host.Look();
		Assert.Contains("text level: Level 2", screen);
		Assert.DoesNotContain("button continue", screen);
	}

	[Fact]
	public void RoundEndsWithoutAnAdAndKeepsTheBest()
	{
		AdMob.AdRewardVideoView.IsAdResourcesInited = false;
		// BestLevel is reset so that level 1 beats it; the round's level also goes to the
		// leaderboard.
		LocalStore.BestLevel = 0;
		StartRound();
		Host.Wait(3);
		string screen = Host.Look();
		Assert.Contains("text level: Level 1", screen);
		Assert.Contains("text best: New best!", screen);
		Assert.Equal(1, LocalStore.BestLevel);
		Assert.Equal(1, UnityEngine.Social.reportedScores["LEADERBOARD_ID_PLACEHOLDER"]);

		Assert.True(Host.Press("quit"));
		// Quit leaves start as the only button line and clears the grid and level, like Reset in
		// the model test.
		Assert.Equal(new[] { "button start" }, Host.Look("brick").Split('\n').Where(line => line.StartsWith("b")));
		Assert.Equal(0, Model.Grid.Sum());
		Assert.Equal(0, Model.Level);

		// Equalling the best is no new best.
		StartRound();
		Host.Wait(3);
		Assert.DoesNotContain("New best", Host.Look());
		Assert.Equal(1, LocalStore.BestLevel);
	}

	[Fact]
	public void SocialReachesThePlatform()
	{
		StringWriter console = new StringWriter();
		// The stub Social prints to the console, so output is captured here and compared at the
		// end.
		System.Console.SetOut(console);
		List<bool> answers = new List<bool>();
		SocialManager social = SocialManager.Insance;
		social.Authenticate(answers.Add);
		Assert.True(social.Authenticated);
		social.ReportProgress("first", 50, answers.Add);
		social.ReportScore("board", 7, answers.Add);
		Assert.Equal(new[] { true, true, true }, answers);
		Assert.Equal(50, UnityEngine.Social.reportedProgress["first"]);
		Assert.Equal(7, UnityEngine.Social.reportedScores["board"]);
		social.ShowAchievements();
		social.ShowLeaderboard("board");
		new IOSSocialImpl().ShowLeaderboard("board");
		// Standard output is restored before the asserts, so a failure still leaves later tests
		// printing normally.
		System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
		// One achievement line from ShowAchievements, then the board's score printed twice, by
		// ShowLeaderboard and by IOSSocialImpl.ShowLeaderboard.
		Assert.Equal("[achievement] first: 50\n[leaderboard] board: 7\n[leaderboard] board: 7\n", console.ToString());
	}

	[Fact]
	public void LockedSceneIgnoresTouchesUntilUnlocked()
	{
		StartRound();
		Scene.Lock("menu");
		// Locks with the same key count up: the first UnLock below leaves the scene locked and
		// only the second frees it.
		Scene.Lock("menu");
		Vector3 camera = CameraTransform.position;
		Host.Drag(300, 600, 100, 0);
		TapCell(31);
		Host.Wait(0.5f);
		// While locked, the drag leaves the camera still and the tap leaves the target on 24.
		Near(camera, CameraTransform.position);
		Assert.Equal(24, Model.TargetPosition);
		Scene.UnLock("menu");
		Assert.True(Scene.IsLock);
		Scene.UnLock("menu");
		Assert.False(Scene.IsLock);
		TapCell(31);
		Host.Wait(0.5f);
		Assert.Equal(31, Model.TargetPosition);
	}

	[Fact]
	public void PathClimbsOneBrickDropsAnyAndGoesByEdges()
	{
		// 3 x 3, cells 0 1 2 / 3 4 5 / 6 7 8 with these heights:
		int[] grid = { 0, 1, 3, 0, 0, 2, 0, 0, 0 };
		// Find returns the cells from start to end inclusive; 0 → 1 climbs from height 0 to 1,
		// which is allowed.
		Assert.Equal(new List<int> { 0, 1 }, PathUtil.Find(grid, 3, 3, 0, 1));
		// 2 → 1 drops two bricks, from 3 to 1, which is also allowed.
		Assert.Equal(new List<int> { 2, 1 }, PathUtil.Find(grid, 3, 3, 2, 1));
		// No diagonal step.
		Assert.Equal(3, PathUtil.Find(grid, 3, 3, 0, 4).Count);
		// 2 is two bricks above 1, and 5 is two above its other neighbours.
		Assert.Null(PathUtil.Find(grid, 3, 3, 1, 2));
		Assert.Null(PathUtil.Find(grid, 3, 3, 8, 5));
	}

	[Fact]
	public void ModelAddsBricksRevivesOnceAndResets()
	{
		BattleModel model = new BattleModel();
		List<int> landed = null;
		model.AddEventListener(BattleModelEvent.AddBricks, evt => landed = ((AddBricksData)evt.Data).positions);
		model.AddBricks(new List<int> { 3, 4 });
		// A second drop on 4 stacks it to height 2, and the event carries only the latest
		// positions.
		model.AddBricks(new List<int> { 4 });
		Assert.Equal(new List<int> { 4 }, landed);
		Assert.Equal(new[] { 0, 0, 0, 1, 2, 0 }, model.Grid.Take(6));
		// Level counts AddBricks calls, 2 here, not bricks.
		Assert.Equal(2, model.Level);
		Assert.True(model.CanAdRevive());
		model.AdReviveCount += 1;
		// One revive is the limit.
		Assert.False(model.CanAdRevive());
		model.SetTarget(0);
		// Reset clears grid and level, restores the revive and puts the target back on the middle
		// cell 24 after SetTarget(0).
		model.Reset();
		Assert.Equal(0, model.Grid.Sum());
		Assert.Equal(0, model.Level);
		Assert.True(model.CanAdRevive());
		Assert.Equal(24, model.TargetPosition);
	}

	[Fact]
	public void GridPositionInsideOutsideAndOnTheFarEdges()
	{
		// Cells are unit squares from -3.5 to 3.5 on x and z, and each cell holds its lower edge
		// but not its upper. So 3.49 gives 48, while 3.5 or -3.51 gives -1.
		Assert.Equal(0, Scene.GetGridPosition(new Vector3(-3.5f, 0, -3.5f)));
		Assert.Equal(24, Scene.GetGridPosition(Vector3.zero));
		Assert.Equal(48, Scene.GetGridPosition(new Vector3(3.49f, 0, 3.49f)));
		Assert.Equal(-1, Scene.GetGridPosition(new Vector3(-3.51f, 0, 0)));
		Assert.Equal(-1, Scene.GetGridPosition(new Vector3(3.5f, 0, 0)));
		Assert.Equal(-1, Scene.GetGridPosition(new Vector3(0, 0, 3.5f)));
	}

	[Fact]
	public void PieceTurnsBackBeforeHalfwayIsCaughtAfterAndWalksAfterARevive()
	{
		StartRound();
		TapCell(31);
		// One frame into the 0.2 s hop.
		Host.Frames(1);
		// A brick on 31 this early sends the piece back to 24, and the round goes on.
		Model.AddBricks(new List<int> { 31 });
		Host.Wait(0.5f);
		Assert.Equal(24, Model.TargetPosition);
		Near(Scene.GetTop(24), PlayerPosition);
		Assert.Contains("button view", Host.Look());

		TapCell(17);
		Host.Frames(4);
		// Four frames in, the brick on 17 catches the piece; continue then revives it onto 24.
		Model.AddBricks(new List<int> { 17 });
		Assert.True(Host.Press("continue"));
		Near(Scene.GetTop(24), PlayerPosition);
		List<int> cells = new List<int>();
		Model.AddEventListener(BattleModelEvent.TargetPositionUpdate, evt => cells.Add(Model.TargetPosition));
		TapCell(23);
		Host.Wait(0.5f);
		// After the revive the piece walks again: one step to 23, one update.
		Assert.Equal(new[] { 23 }, cells);
	}

	[Fact]
	public void TouchesTapDragAndPinch()
	{
		StartRound();
		List<string> events = new List<string>();
		TouchEndData end = null;
		foreach(string type in new[] { TouchEvent.TouchStart, TouchEvent.TouchMove, TouchEvent.TouchZoom, TouchEvent.TouchEnd })
		{
			// Every listener logs its event type, and end keeps the last TouchEndData seen.
			TouchManager.Instance.AddEventListener(type, evt => { events.Add(type); end = evt.Data as TouchEndData ?? end; });
		}
		Host.Tap(100, 100);
		Assert.Equal(new[] { TouchEvent.TouchStart, TouchEvent.TouchEnd }, events);
		// A tap without movement ends with a zero offset.
		Assert.Equal(Vector2.zero, end.offset);

		// Ten frames, ten pixels a frame.
		Host.Drag(100, 100, 90, 0);
		Assert.Equal(new Vector2(10, 0), end.offset);
		// The ten frames give nine moves, and end.offset is (10, 0), one frame's step.
		Assert.Equal(9, events.Count(type => type == TouchEvent.TouchMove));

		// The pinch ends with a finger over the board but makes no tap.
		events.Clear();
		Host.Pinch(100);
		Assert.DoesNotContain(TouchEvent.TouchStart, events);
		Assert.Equal(Vector2.zero, end.offset);
		// Half a second later the piece is still on 24.
		Host.Wait(0.5f);
		Assert.Equal(24, Model.TargetPosition);
	}

	[Fact]
	public void EveryShapeLiesInItsBoxWithAValidFocus()
	{
		// Shapes are random, so 500 draws sample them; each needs its focus to index into indices
		// and every index to sit inside row by column.
		for(int i = 0; i < 500; i++)
		{
			BrickShape shape = BattleConfig.GetRandomShape();
			Assert.InRange(shape.focus, 0, shape.indices.Length - 1);
			Assert.All(shape.indices, index => Assert.True(index.rowIndex >= 0 && index.rowIndex < shape.row && index.columnIndex >= 0 && index.columnIndex < shape.column));
		}
	}
}
