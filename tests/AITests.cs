/*
 * Exercises the bot AI on a bare stage. Helpers build a player mech, bots with a chosen move type,
 * route, boss, combat range ratio and stopping distance, routes made of child points, and flying
 * units of team 1. Every test calls LoadStage first, then steps frames through SceneKit. It checks
 * the bot's position, its searcher's target or the patrol index it heads for. Walk turns seconds
 * into frames by counting 30 frames for each second asked.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class AITests : MechTest
{
	// The player's mech (team 0) where the bots can see it.
	static GameObject Player(Vector3 pos)
	{
		GameObject p = Mech("Player", pos);
		// The flag is set before activation, so the mech's components already see it when they are
		// enabled.
		p.GetComponent<MwEntityInfo>().isControlPlayer = true;
		p.SetActive(true);
		return p;
	}

	// A bot as the spawners set it up: move type, route or boss, and its agent's stopping distance.
	static MechAI Bot(Vector3 pos, MechAI.MoveAction move = MechAI.MoveAction.None, Transform route = null, Transform boss = null, float combatRange = 1f, float stop = 2f)
	{
		// The setup callback fills this in, and the base Bot calls it before activating the mech,
		// so MechAI starts with these fields already set.
		MechAI ai = null;
		Bot("Bot", pos, b =>
		{
			b.GetComponent<NavMeshAgent>().stoppingDistance = stop;
			ai = b.GetComponent<MechAI>();
			ai.moveType = move;
			ai.patrolRoute = route;
			ai.boss = boss;
			ai.combatRangeRatio = combatRange;
		});
		return ai;
	}

	static Transform Route(params Vector3[] points)
	{
		var route = new GameObject("Route");
		// Each point becomes a child named P0, P1 and so on, in the order given, placed at the
		// point's world position.
		for (int i = 0; i < points.Length; i++) Child(route, "P" + i, 0f).transform.position = points[i];
		return route.transform;
	}

	// The patrol points the bot heads for, each time it takes a new one, over the given seconds.
	static List<int> Walk(MechAI ai, float seconds)
	{
		// The list starts with the index held before any frame, and an index is appended only when
		// it changes, so a point counts once however many frames the bot spends heading for it.
		var seen = new List<int> { ai.curPatrolIndex };
		// Six seconds give 180 one-frame steps.
		for (int i = 0; i < seconds * 30; i++)
		{
			SceneKit.Frames(1);
			if (ai.curPatrolIndex != seen[seen.Count - 1]) seen.Add(ai.curPatrolIndex);
		}
		return seen;
	}

	[Fact]
	public void AnIdleBotGoesToBattleWhenItsSearcherSeesThePlayer()
	{
		LoadStage();
		GameObject player = Player(new Vector3(0f, 0f, 200f));
		MechAI ai = Bot(Vector3.zero, combatRange: 0.1f);
		SceneKit.Seconds(2f);
		Assert.Null(ai.searcher.GetTarget());
		Assert.Equal(0f, ai.transform.position.z, 2);

		// At 200 m the player is not seen and the bot stays at z 0. Moved to 60 m, the player
		// becomes the target, and the bot is expected to advance toward it without reaching it,
		// staying within half a metre of x 0.
		player.transform.position = new Vector3(0f, 1f, 60f);
		SceneKit.Seconds(3f);
		Assert.Equal(player.transform, ai.searcher.GetTarget());
		Assert.InRange(ai.transform.position.z, 8f, 60f);
		Assert.InRange(ai.transform.position.x, -0.5f, 0.5f);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void PatrolsGoRoundTheRouteOrBackAndForth()
	{
		LoadStage();
		Vector3[] points = { new Vector3(0f, 0f, 6f), new Vector3(6f, 0f, 6f), new Vector3(6f, 0f, 0f) };
		MechAI round = Bot(Vector3.zero, MechAI.MoveAction.PatrolCircular, Route(points));
		// Only the first five points taken are compared, so extra laps within the time cannot fail
		// the check.
		Assert.Equal(new[] { 0, 1, 2, 0, 1 }, Walk(round, 6f).GetRange(0, 5));

		// The reset and a fresh load leave the first bot behind, so the shuttle bot is alone on
		// its stage.
		EngineHost.Reset();
		LoadStage();
		MechAI shuttle = Bot(Vector3.zero, MechAI.MoveAction.PatrolShuttle, Route(points));
		// A shuttle turns back at each end of the route, which gives 0, 1, 2, 1, 0, 1 where the
		// circular bot gave 0, 1, 2, 0, 1.
		Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, Walk(shuttle, 8f).GetRange(0, 6));
	}

	[Fact]
	public void AFollowerWalksToItsBossStopsNearItAndGoesAfterItWhenItMoves()
	{
		LoadStage();
		var boss = new GameObject("Boss");
		boss.transform.position = new Vector3(0f, 1f, 20f);
		MechAI ai = Bot(Vector3.zero, MechAI.MoveAction.FollowBoss, boss: boss.transform);
		// The boss is a bare transform. The follower must be within 6 m of it after 8 s, and again
		// after the boss jumps 20 m sideways.
		SceneKit.Seconds(8f);
		Assert.InRange(Vector3.Distance(ai.transform.position, boss.transform.position), 0f, 6f);
		boss.transform.position = new Vector3(20f, 1f, 20f);
		SceneKit.Seconds(8f);
		Assert.InRange(Vector3.Distance(ai.transform.position, boss.transform.position), 0f, 6f);
	}

	[Fact]
	public void ABotWithinCombatRangeSideSteps()
	{
		LoadStage();
		Player(new Vector3(0f, 0f, 30f));
		MechAI ai = Bot(Vector3.zero, stop: 0.5f);
		float side = 0f;
		for (int i = 0; i < 90; i++)
		{
			SceneKit.Frames(1);
			// The largest sideways offset is kept, because the bot may drift back toward x 0
			// before the 90 frames end.
			side = Mathf.Max(side, Mathf.Abs(ai.transform.position.x));
		}
		Assert.True(side > 2f);
		Assert.InRange(ai.transform.position.z, -1f, 3f);
	}

	// A flying unit of team 1 (rigidbody without gravity, fly motor, controller, searcher) with the given AI.
	static GameObject Flyer(Vector3 pos, System.Type ai)
	{
		// The unit is built inactive so that every component, including the chosen AI type, is
		// present before any of them starts.
		var fly = new GameObject("Flyer");
		fly.SetActive(false);
		fly.transform.position = pos;
		fly.AddComponent<BoxCollider>();
		fly.AddComponent<Rigidbody>().useGravity = false;
		fly.AddComponent<FlyMotor2>().speed = 20f;
		fly.AddComponent<BaseController>();
		fly.AddComponent<MwEntityInfo>().team = 1;
		fly.AddComponent<AISearchTarget>();
		fly.AddComponent(ai);
		fly.SetActive(true);
		return fly;
	}

	[Fact]
	public void AFlyingUnitSteersToItsFarTarget()
	{
		LoadStage();
		Player(new Vector3(0f, 0f, 100f));
		GameObject fly = Flyer(new Vector3(0f, 10f, 0f), typeof(MwFlyAI));
		SceneKit.Seconds(2f);
		// Starting 100 m from the player, after 2 s the unit is expected between z 20 and 70, with
		// no more than 2 m of drift sideways.
		Assert.InRange(fly.transform.position.z, 20f, 70f);
		Assert.InRange(fly.transform.position.x, -2f, 2f);
	}

	[Fact]
	public void AFlyingUnitNearItsTargetTakesPositionInFrontOfIt()
	{
		LoadStage();
		Player(new Vector3(0f, 0f, 0f));
		// Starting 20 m behind a player at the origin, the unit is expected to pass it and end 35
		// to 85 m beyond it.
		GameObject fly = Flyer(new Vector3(0f, 10f, -20f), typeof(MwFlyAI2));
		SceneKit.Seconds(6f);
		Assert.InRange(fly.transform.position.z, 35f, 85f);
	}

	[Fact]
	public void AFlyingUnitOverTerrainKeepsItsFlyHeight()
	{
		LoadStage();
		Player(new Vector3(0f, 0f, 100f));
		GameObject terrain = Wall(new Vector3(0f, -0.5f, 0f), new Vector3(400f, 1f, 400f));
		// The terrain slab gets layer 30 and the unit starts 5 m up. It must climb above 10 m and
		// still move more than 20 m forward.
		terrain.layer = 30;
		GameObject fly = Flyer(new Vector3(0f, 5f, 0f), typeof(MwFlyAI3));
		SceneKit.Seconds(2f);
		Assert.True(fly.transform.position.y > 10f);
		Assert.True(fly.transform.position.z > 20f);
	}

	static GameObject Wall(Vector3 pos, Vector3 size)
	{
		var wall = new GameObject("Wall");
		// Layer 19 is the layer LoadStage gives the ground.
		wall.layer = 19;
		wall.AddComponent<BoxCollider>().size = size;
		wall.transform.position = pos;
		return wall;
	}

	[Fact]
	public void SearchersSeeOnlyEnemiesInSightRangeFieldAndLineOfView()
	{
		LoadStage();
		MechAI ai = Bot(Vector3.zero);
		// With its agent off, the bot stays at the origin while targets are moved around it.
		ai.searcher.sightFOV = 120f;
		ai.GetComponent<NavMeshAgent>().enabled = false;
		GameObject p = Player(new Vector3(0f, 0f, -20f));
		GameObject ally = Mech("Ally", new Vector3(0f, 0f, 20f));
		ally.GetComponent<MwEntityInfo>().team = 1;
		ally.SetActive(true);
		// The player is 20 m behind the bot, and the only unit ahead is on the bot's own team, so
		// neither is taken as a target.
		SceneKit.Seconds(1f);
		Assert.Null(ai.searcher.GetTarget());
		// 160 m straight ahead is expected to be beyond sight range.
		p.transform.position = new Vector3(0f, 1f, 160f);
		SceneKit.Seconds(1f);
		Assert.Null(ai.searcher.GetTarget());
		p.transform.position = new Vector3(10f, 1f, 40f);
		// The line from the origin to (10, 1, 40) crosses z 20 at x 5, exactly where the wall
		// stands. Destroying the wall makes the player visible.
		GameObject wall = Wall(new Vector3(5f, 2f, 20f), new Vector3(4f, 4f, 1f));
		SceneKit.Seconds(1f);
		Assert.Null(ai.searcher.GetTarget());
		UnityEngine.Object.Destroy(wall);
		SceneKit.Seconds(1f);
		Assert.Equal(p.transform, ai.searcher.GetTarget());
	}

	[Fact]
	public void ABotThatLosesItsTargetGoesWhereItWasLastSeenThenBackToItsPatrol()
	{
		LoadStage();
		GameObject p = Player(new Vector3(0f, 0f, 40f));
		// The route lies to the bot's left, while the player stands 40 m ahead.
		MechAI ai = Bot(Vector3.zero, MechAI.MoveAction.PatrolCircular, Route(new Vector3(-6f, 0f, 0f), new Vector3(-12f, 0f, 0f)), combatRange: 0.1f);
		SceneKit.Seconds(1f);
		int index = ai.curPatrolIndex;
		// With the player sent 400 m away, the bot keeps its patrol index for 6 s and ends 30 to
		// 45 m ahead, near where the player was. In the next 8 s it takes a new patrol point and
		// returns to the route's x range.
		p.transform.position = new Vector3(0f, 1f, 400f);
		SceneKit.Seconds(6f);
		Assert.Equal(index, ai.curPatrolIndex);
		Assert.InRange(ai.transform.position.z, 30f, 45f);
		SceneKit.Seconds(8f);
		Assert.NotEqual(index, ai.curPatrolIndex);
		Assert.InRange(ai.transform.position.x, -14f, -4f);
	}

	[Fact]
	public void ABotWithNoRoomAtItsSidesFollowsItsTargetInstead()
	{
		LoadStage();
		Player(new Vector3(0f, 0f, 30f));
		// Walls at x -4 and 4 leave no room to step aside, so the bot must stay within 1 m of x 0
		// and advance more than 5 m.
		Wall(new Vector3(-4f, 5f, 0f), new Vector3(1f, 10f, 60f));
		Wall(new Vector3(4f, 5f, 0f), new Vector3(1f, 10f, 60f));
		MechAI ai = Bot(Vector3.zero);
		SceneKit.Seconds(3f);
		Assert.InRange(ai.transform.position.x, -1f, 1f);
		Assert.True(ai.transform.position.z > 5f);
	}
}
