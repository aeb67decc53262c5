/*
 * Checks the rules under the jobs: how the warp reads each event condition, how far Escape jumps,
 * the cooldown floor, drops, exp, criticals and item 44's hp cut. Some tests loop over rows,
 * starting each row from a new save through New, which also clears Tool.mainDB.
 */
using Xunit;

// The rules and error paths that the jobs rest on.
public class RuleTests : GameTest
{
	[Fact]
	public void Warp_EachConditionOperatorAndAnUnknownOneIgnored()
	{
		// On a new save flag 2 and item 1 are 0, so A-1 is the only event that the warp may reach.
		foreach ((string column, string op, int num, bool open) in new[] {
			("flag", "<", 1, true), ("flag", "<=", -1, false), ("flag", "==", 1, false), ("flag", ">=", 0, true), ("flag", ">", 0, false), ("flag", "!=", 0, true),
			("item", "<", 0, false), ("item", "<=", 0, true), ("item", "==", 0, true), ("item", ">=", 1, false), ("item", ">", -1, true), ("item", "=>", 9, true) })
		{
			New("A-5");
			// A-1's flag condition is cleared first, so only the column under test gates it. Flag
			// id 2 or item id 1 is then compared with the operator and number. For example, "<"
			// with 1 opens A-1 since 0 < 1. The unknown "=>" is ignored and leaves A-1 open.
			Tool.mainDB.ExecuteQuery("UPDATE event SET condition_flag = NULL WHERE floor_code = 'A' AND distance = 1");
			Tool.mainDB.ExecuteQuery("UPDATE event SET condition_" + column + " = @0, condition_" + column + "_expression = @1, condition_" + column + "_num = @2 WHERE floor_code = 'A' AND distance = 1", column == "flag" ? 2 : 1, op, num);
			Tap("MagicMenuWarp");
			Step(60);
			Assert.Equal(open ? "A-1" : "A-5", Spot());
		}
	}

	[Fact]
	public void Escape_JumpsByMoveBackAndGoesBackLessWithItem59()
	{
		// From A-6 with 47 of item 59 the player lands at A-3, three spots back. From B-2 with 48
		// the jump crosses into floor A at A-10.
		New("B-2", "num_item_59=48");
		Tap("MagicMenuEscape");
		Step(60);
		Assert.Equal("A-10", Spot());
		New("A-6", "num_item_59=47");
		Tap("MagicMenuEscape");
		Step(60);
		Assert.Equal("A-3", Spot());
	}

	[Fact]
	public void Cooldown_StopsAtZero()
	{
		// Six of item 50 would push the heal counter below zero, so it stops at zero. The test
		// expects hp 3 after the two taps one frame apart.
		New("A-1", "num_item_50=6");
		player.hp = 1;
		Tap("MagicMenuHeal");
		Step();
		Tap("MagicMenuHeal");
		Assert.Equal(3, player.hp);
	}

	[Fact]
	public void Drop_NoneAtMaxQty_AndAutoTreasureTakesItStraightIn()
	{
		// When the count is already at max_qty, no chest appears and the count stays. With auto
		// treasure on, the drop goes straight into the count and its name is shown without a
		// chest.
		New("A-2", "num_item_42=10000");
		Enemy e = OnStage<Enemy>();
		int max = (int)Tool.mainDB.ExecuteQuery("SELECT * FROM item WHERE item_id = @0", e.item_id).Rows[0]["max_qty"];
		mainMgr.num_item[e.item_id] = max;
		Strong();
		Fight();
		Assert.Null(OnStage<PartsTreasure>());
		Assert.False(mainMgr.isBattle);
		Assert.Equal(max, mainMgr.num_item[e.item_id]);
		New("A-2", "num_item_42=10000", "is_auto_enemy_treasure=1");
		e = OnStage<Enemy>();
		Strong();
		Fight();
		Assert.Null(OnStage<PartsTreasure>());
		Assert.Equal(1, mainMgr.num_item[e.item_id]);
		Assert.Equal(ItemName(e.item_id), Text("HeadRightCommonName"));
	}

	[Fact]
	public void Exp_CutForAPlayerAboveTheEnemyAndRaisedByItem43()
	{
		// Exp counts down from 100. At level 5 with 50 of item 43 the kill takes 9. At level 20
		// against a level 1 enemy it takes only 1.
		foreach ((long level, string item43, long gained) in new[] { (5L, "num_item_43=50", 9L), (20L, "num_item_43=0", 1L) })
		{
			New("A-2", item43);
			Enemy e = OnStage<Enemy>();
			e.level = 1;
			e.exp = 10;
			e.item_drop_rate = 0;
			player.level = level;
			player.exp = 100;
			Strong();
			Fight();
			Assert.Equal(100 - gained, player.exp);
		}
	}

	[Fact]
	public void Critical_ByLuckAddsHalfAndItem41()
	{
		New("A-2", "num_item_41=50");
		Enemy e = OnStage<Enemy>();
		e.hp = e.hp_max = 100000;
		e.def = 0;
		e.luck = 0;
		player.str_base = 100;
		player.speed_base = 1000000;
		player.RefreshTextParams();
		// With 0 luck the blow takes 220. At 1000 enemy luck the blow takes 330, which is 220 plus
		// half.
		UnityEngine.Engine.Tap(e.gameObject);
		Assert.Equal(100000 - 220, e.hp);
		e.luck = 1000;
		UnityEngine.Engine.Tap(e.gameObject);
		Assert.Equal(100000 - 330, e.hp);
	}

	[Fact]
	public void Item44_CutsTheHpOfSpotAndPlacedEnemies()
	{
		// With 5000 of item 44 the spot's enemy starts at half its max hp. The A-10 boss starts at
		// 60 instead of 120.
		New("A-2", "num_item_44=5000");
		Enemy e = OnStage<Enemy>();
		Assert.Equal(e.hp_max / 2, e.hp);
		New("A-10", "num_item_44=5000", "num_item_1=1");
		Assert.Equal(60, OnStage<EnemyBoss>().hp);
	}
}
