/*
 * Plays each job of the game through the real main scene and checks what the player would see:
 * header texts, what is on the stage, the spot, saved prefs, music and scene changes. Each test
 * starts from the base class's fresh save at A-1 and moves to another spot with New, whose extra
 * strings are written into the save before the restart. Frame counts passed to Step give fades and
 * moves time to finish before the state is read.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// One test for each job of the game, as a player plays it.
public class JobTests : GameTest
{
	[Fact]
	public void Job01_StartShowsANewPlayerAtA1()
	{
		// A new save shows level 1, 10 exp, 10 hp, 5 in each stat, no crystals and an empty rank.
		Assert.Equal(new[] { "1", "10", "10", "5", "5", "5", "5", "0", "" },
			new[] { "Level", "Exp", "Hp", "Str", "Def", "Speed", "Luck", "Crystal", "Rank" }.Select(f => Text("HeadLeft" + f)));
		Assert.Equal("A-1", Text("HeadRightBaseTitle"));
		Assert.Null(OnStage<Enemy>());
	}

	[Fact]
	public void Job02_TapOnTheStageWalksToTheNextSpot()
	{
		// After five frames the move is still running: input is off, the black cover is fading in
		// and the stage is zoomed past scale 1. Thirty-five more frames let it land on A-2, save
		// distance 2 and start a battle.
		Tap("Stage");
		Step(5);
		Assert.False(mainMgr.isActive);
		Assert.True(GameObject.Find("Black").GetComponent<SpriteRenderer>().color.a > 0);
		Assert.True(GameObject.Find("Stage").transform.localScale.x > 1);
		Step(35);
		Assert.Equal("A-2", Text("HeadRightBaseTitle"));
		Assert.Equal(2, PlayerPrefs.GetInt("distance"));
		Assert.True(mainMgr.isBattle);
		Assert.Equal(OnStage<Enemy>().enemyName, Text("HeadRightEnemyName"));
	}

	[Fact]
	public void Job03_BlowsAreTradedAndAKillGivesExp()
	{
		Walk();
		Enemy e = OnStage<Enemy>();
		e.hp = e.hp_max = 30;
		e.item_drop_rate = 0;
		// A single tap trades one exchange, so at least one side has lost hp. Holding the press
		// for 15 frames trades more blows.
		Engine.Tap(e.gameObject);
		Assert.True(e.hp < 30 || player.hp < 10);
		long hp = e.hp + player.hp;
		Engine.Press(e.gameObject);
		Step(15);
		Engine.Release(e.gameObject);
		Assert.True(e.hp + player.hp < hp);
		// Exp counts down to the next level, so at 1 any kill levels the player up. Level 2 shows
		// hp 12 and saves "2".
		player.exp = 1;
		Fight();
		Assert.Equal("0", Text("HeadRightEnemyHp"));
		Assert.Equal("2", Text("HeadLeftLevel"));
		Assert.Equal(12, player.hp);
		Assert.NotNull(GameObject.Find("Levelup(Clone)"));
		Assert.False(mainMgr.isBattle);
		Assert.Equal("2", PlayerPrefs.GetString("player_level"));
	}

	[Fact]
	public void Job04_DeathSendsThePlayerBackRevived()
	{
		New("A-3");
		// The enemy is made far faster than the player, so the player, at 1 hp, dies first. The
		// extra 30 frames let the return to A-1 finish, where the player comes back with full hp
		// and visible.
		OnStage<Enemy>().speed = 100000;
		player.hp = 1;
		Fight();
		Step(30);
		Assert.Equal("A-1", Spot());
		Assert.False(player.isDead);
		Assert.Equal(10, player.hp);
		Assert.True(player.GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void Job05_ADropLeavesAChestWhoseTapTakesTheItem()
	{
		// The chest stays until it is tapped, so the battle flag holds until then. The tap adds
		// one of the enemy's item, shows its name and saves the count.
		New("A-2", "num_item_42=10000");
		int id = OnStage<Enemy>().item_id;
		Strong();
		Fight();
		Assert.True(mainMgr.isBattle);
		Engine.Tap(OnStage<PartsTreasure>().gameObject);
		Assert.Equal(1, mainMgr.num_item[id]);
		Assert.Equal(ItemName(id), Text("HeadRightCommonName"));
		Assert.False(mainMgr.isBattle);
		Assert.Equal("1", PlayerPrefs.GetString("num_item_" + id));
	}

	[Fact]
	public void Job06_AMapItemTapAddsOneAndShowsIt()
	{
		New("A-5");
		// A-5 holds an item on the map instead of an enemy. One frame after the tap, the item is
		// gone from the stage.
		Engine.Tap(OnStage<Item>().gameObject);
		Assert.Equal(1, mainMgr.num_item[1]);
		Assert.Equal("Old Sword", Text("HeadRightCommonName"));
		Assert.Equal("An old sword that finds the Golem's weak point.", Text("HeadRightCommonMessage"));
		Assert.Equal("1", PlayerPrefs.GetString("num_item_1"));
		Step();
		Assert.Null(OnStage<Item>());
	}

	[Fact]
	public void Job07_TheBossNeedsItsWeakItemAndSetsTheRank()
	{
		New("A-10");
		// Without item 1 the boss has hp Tool.max, which no blow can end. With item 1 it has 120.
		// The kill sets flag 2, brings the main music back and lets the player walk on to B-1 with
		// the new rank.
		Assert.Equal(Tool.max, OnStage<EnemyBoss>().hp);
		Assert.Equal("bgm_boss", Sound.playingBgm);
		New("A-10", "num_item_1=1");
		Assert.Equal(120, OnStage<EnemyBoss>().hp);
		Strong();
		Fight();
		Assert.Equal(1, mainMgr.flag[2]);
		Assert.Equal("bgm_main", Sound.playingBgm);
		Walk();
		Assert.Equal("B-1", Spot());
		Assert.Equal("Golem Breaker", Text("HeadLeftRank"));
	}

	[Fact]
	public void Job08_TheDemonKingNeedsBothOrbsAndEndsTheGame()
	{
		// One orb leaves the Demon King at Tool.max, and the test needs both 61 and 62 to bring it
		// to 300. The win fades to white, and 130 frames later the true ending scene loads.
		New("B-5", "num_item_61=1");
		Assert.Equal(Tool.max, OnStage<EnemyBoss>().hp);
		New("B-5", "num_item_61=1", "num_item_62=1");
		Assert.Equal(300, OnStage<EnemyBoss>().hp);
		Strong();
		Fight();
		Assert.True(GameObject.Find("AllWhite").GetComponent<SpriteRenderer>().color.a > 0);
		Step(130);
		Assert.Equal("Endingtrue", Engine.SceneName);
	}

	[Fact]
	public void Job09_HealRestoresAShareOfMaxHpThenCountsDown()
	{
		// With skill 2 at 10, a heal from 1 hp reaches 3 of the 10 max. Afterwards the counter
		// reads 5, and a second tap during it leaves hp at 3.
		player.skill[2] = 10;
		player.hp = 1;
		Tap("MagicMenuHeal");
		Assert.Equal(3, player.hp);
		Step();
		Assert.Equal("5", Ticks("Heal"));
		Tap("MagicMenuHeal");
		Assert.Equal(3, player.hp);
	}

	[Fact]
	public void Job10_FireHitsTheEnemyOrNeedsATarget()
	{
		// At A-1 there is no enemy, so Fire is refused with a message. The expected hit is five
		// times the gap between the player's Str of 5 and the enemy's def. If def were 2, that is
		// 15, leaving 985.
		Tap("MagicMenuFire");
		Assert.Equal("It can not be used where there is no target.", Text("HeadRightBaseMessage"));
		Walk();
		Enemy e = OnStage<Enemy>();
		e.hp = e.hp_max = 1000;
		player.skill[3] = 2;
		Tap("MagicMenuFire");
		Assert.Equal(1000 - 5 * (5 - e.def), e.hp);
	}

	[Fact]
	public void Job11_EscapeGoesBackOnlyDuringBattle()
	{
		// Escape is refused outside battle. From the A-4 battle it goes back to A-1.
		Tap("MagicMenuEscape");
		Assert.Equal("Can only be used during battle.", Text("HeadRightBaseMessage"));
		New("A-4");
		Tap("MagicMenuEscape");
		Step(60);
		Assert.Equal("A-1", Spot());
	}

	[Fact]
	public void Job12_SummonBringsTheWeakestEnemy()
	{
		// Summon needs a spot without an enemy that still has enemies to call. At A-5 it brings
		// Enemy001 and starts a battle. At A-2 the battle already under way blocks it.
		Tap("MagicMenuSamons");
		Assert.Equal("There are no enemies here.", Text("HeadRightBaseMessage"));
		New("A-5");
		Tap("MagicMenuSamons");
		Step(30);
		Assert.Equal("Enemy001", OnStage<Enemy>().enemy_code);
		Assert.True(mainMgr.isBattle);
		New("A-2");
		Tap("MagicMenuSamons");
		Assert.Equal("Can not be used during battle.", Text("HeadRightBaseMessage"));
	}

	[Fact]
	public void Job13_WarpGoesToTheFirstOpenEvent()
	{
		// With flag 2 unset, the warp from A-5 reaches A-1. Flag 2 together with item 1 opens A-6.
		// Flag 2 alone gives a message in the left header and no move.
		New("A-3");
		Tap("MagicMenuWarp");
		Assert.Equal("Can not be used during battle.", Text("HeadRightBaseMessage"));
		New("A-5");
		Tap("MagicMenuWarp");
		Step(60);
		Assert.Equal("A-1", Spot());
		New("A-5", "flag_2=1", "num_item_1=1");
		Tap("MagicMenuWarp");
		Step(60);
		Assert.Equal("A-6", Spot());
		New("A-5", "flag_2=1");
		Tap("MagicMenuWarp");
		Assert.Equal("Why can not move", Text("HeadLeftMessage"));
	}

	[Fact]
	public void Job14_Items50To53ShortenTheCooldowns()
	{
		// Items 50 to 53 each bring their spell's counter to 4. Heal's counter is 5 without item
		// 50. The 60 frames wait out the escape's move before Warp is tapped.
		New("A-2", "num_item_50=1", "num_item_51=1", "num_item_52=1", "num_item_53=1");
		Tap("MagicMenuHeal");
		Tap("MagicMenuFire");
		Tap("MagicMenuEscape");
		Step();
		Assert.Equal(new[] { "4", "4", "4" }, new[] { Ticks("Heal"), Ticks("Fire"), Ticks("Escape") });
		Step(60);
		Tap("MagicMenuWarp");
		Step();
		Assert.Equal("4", Ticks("Warp"));
	}

	[Fact]
	public void Job15_MenuTabsSwitchTheMenuAndTheHeader()
	{
		foreach (string tab in new[] { "Item", "Skill", "Other", "Setting" })
		{
			// Each tab sets the header title to its name in capitals and shows its CPM panel.
			// Tapping Setting again keeps SETTING, and Main puts the spot back as the title and
			// turns input on.
			Tap("MenuBtn" + tab);
			Step();
			Assert.Equal(tab.ToUpper(), Text("HeadRightBaseTitle"));
			Assert.NotNull(GameObject.Find("Canvas/Panel/CPM" + tab));
		}
		Tap("MenuBtnSetting");
		Assert.Equal("SETTING", Text("HeadRightBaseTitle"));
		Tap("MenuBtnMain");
		Assert.Equal("A-1", Text("HeadRightBaseTitle"));
		Assert.True(mainMgr.isActive);
	}

	[Fact]
	public void Job16_ItemDetailsShowTheCountClampedToMax()
	{
		// The count of 150 is clamped to item 41's max of 100 when shown, and the message ends
		// with the count and a MAX mark. The selector takes the y of the position passed in.
		mainMgr.num_item[41] = 150;
		Tap("MenuBtnItem");
		mainMgr.MItemSelect(41, new Vector3(1f, 2f, 0f));
		Assert.Equal("Lucky Charm", Text("HeadRightCommonName"));
		Assert.Equal("Critical hits deal 1% more damage.(100)(MAX)", Text("HeadRightCommonMessage"));
		Assert.Equal(100, mainMgr.num_item[41]);
		Assert.Equal(2f, GameObject.Find("MItem/MItemSelector").transform.position.y);
	}

	[Fact]
	public void Job17_SkillMenuValuesFillTheTexts()
	{
		Tap("MenuBtnSkill");
		for (int i = 0; i < 5; i++)
		{
			// SetMSkillValue0 to SetMSkillValue4 are reached by reflection. Each one writes its
			// level and crystal texts for its own row.
			typeof(MainMgr).GetMethod("SetMSkillValue" + i).Invoke(mainMgr, new object[] { "Lv" + i, i + "00" });
			Assert.Equal("Lv" + i, Text("MSkillLevel" + i));
			Assert.Equal(i + "00", Text("MSkillCrystal" + i));
		}
	}

	[Fact]
	public void Job18_AscensionFromLevel100ClearsFlags2To17()
	{
		// Below level 100 the label only names the need. At level 250 the labels read 2 and 0.
		player.level = 99;
		Tap("MenuBtnOther");
		Assert.Equal("LEVEL 100 makes it possible to ascension!", Text("MOtherLabelReborn1"));
		player.level = 250;
		mainMgr.RefreshMOther();
		Assert.Equal("2", Text("MOtherLabelReborn4"));
		Assert.Equal("0", Text("MOtherLabelReborn6"));
		// After ascension from A-4 the player is back at A-1 at level 1 with 2 crystals, one
		// rebirth and 6 Str. Flags 1 and 18 stay set while 2 to 17 are cleared. ExecMOther2 from
		// B-3 instead moves the player to B-1.
		for (int i = 1; i <= 18; i++) mainMgr.flag[i] = 1;
		mainMgr.distance = 4;
		mainMgr.ExecMOther();
		Step(90);
		Assert.Equal("A-1", Spot());
		Assert.Equal(new long[] { 1, 2, 1, 6 }, new[] { player.level, player.crystal, player.reborn_num, player.str });
		Assert.Equal(new[] { 1, 0, 0, 1 }, new[] { mainMgr.flag[1], mainMgr.flag[2], mainMgr.flag[17], mainMgr.flag[18] });
		New("B-3");
		Tap("MenuBtnOther");
		mainMgr.ExecMOther2();
		Step(60);
		Assert.Equal("B-1", Spot());
	}

	[Fact]
	public void Job19_AHundredTapsOnTheSettingSecretSetFlag52()
	{
		Tap("MenuBtnSetting");
		// The flag stays 0 through 99 taps and turns to 1 on the hundredth.
		for (int i = 0; i < 99; i++) Tap("MSetting/btnMSettingUra");
		Assert.Equal(0, mainMgr.flag[52]);
		Tap("MSetting/btnMSettingUra");
		Assert.Equal(1, mainMgr.flag[52]);
	}

	[Fact]
	public void Job20_MapMenu()
	{
		mainMgr.ShowMap();
		Assert.Equal("MAP", Text("HeadRightBaseTitle"));
	}

	[Fact]
	public void Job21_AnAdGivesCrystalsOnlyWhenItFinishes()
	{
		string Movie(ShowResult? ad)
		{
			// Movie opens the ad menu and, when given a result, readies an ad that ends that way;
			// with null no ad is ready. It returns the dialog message and closes the dialog, so
			// each call starts with none open.
			mainMgr.ShowMAdstreasure();
			if (ad != null) Advertisement.Ready(ad.Value);
			Tap("MAdstreasure/BtnMovie");
			string message = DialogManager.Instance.message;
			DialogManager.Instance.Close();
			return message;
		}
		mainMgr.ShowMAdstreasure();
		// At 0 crystals the reward shows 1. At 1,000,000,000,000 crystals it shows 5,000,000,000
		// with thousands separators, and a finished ad adds exactly that amount.
		Assert.Equal("1", Text("MAdstreasureLabel3"));
		Assert.Equal("It could not be started.", Movie(null));
		Assert.Equal("Skip...", Movie(ShowResult.Skipped));
		Assert.Equal("Error...", Movie(ShowResult.Failed));
		Assert.Equal(0, player.crystal);
		Assert.Equal("I got a crystal.", Movie(ShowResult.Finished));
		Assert.Equal(1, player.crystal);
		Assert.Equal("1", PlayerPrefs.GetString("player_crystal"));
		Assert.Null(DialogManager.Instance.message);
		player.crystal = 1000000000000;
		mainMgr.ShowMAdstreasure();
		Assert.Equal("5,000,000,000", Text("MAdstreasureLabel3"));
		Assert.Equal("I got a crystal.", Movie(ShowResult.Finished));
		Assert.Equal(1005000000000, player.crystal);
	}

	[Fact]
	public void Job22_TheSaveIsReadBackAfterARestart()
	{
		// The save is written after walking to A-2 and is read again by Restart. Str, exp, skill,
		// item count, flag and the fade setting all survive.
		Walk();
		player.str_base = 9;
		player.skill[1] = 2;
		mainMgr.num_item[41] = 3;
		mainMgr.flag[5] = 1;
		mainMgr.isMoveFade = false;
		mainMgr.SavePlayerPrefs();
		Restart();
		Assert.Equal("A-2", Spot());
		Assert.Equal(new long[] { 9, 10, 2, 3, 1 }, new long[] { player.str, player.exp, player.skill[1], mainMgr.num_item[41], mainMgr.flag[5] });
		Assert.False(mainMgr.isMoveFade);
	}

	[Fact]
	public void Job23_SavedSettingsTurnOffFadesAndSound()
	{
		// With move fades off, one tap lands on A-2 at once with input still on. With sound off,
		// the listener volume is 0.
		New("A-1", "is_move_fade=0", "is_sound=0", "is_auto_enemy_treasure=1");
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(mainMgr.isAutoEnemyTreasure);
		Tap("Stage");
		Assert.Equal("A-2", Spot());
		Assert.True(mainMgr.isActive);
	}

	[Fact]
	public void Job24_AJapaneseSystemGetsJapaneseTexts()
	{
		// LANG is set before New so the restart picks Japanese texts. The base constructor sets it
		// back to English for every other test.
		System.Environment.SetEnvironmentVariable("LANG", "ja_JP.UTF-8");
		New("A-2", "flag_1=1");
		Assert.Equal("ゴーレムを砕きし者", Text("HeadLeftRank"));
		Assert.Contains(Text("HeadRightEnemyName"), new[] { "スライム", "コウモリ" });
		Tap("MenuBtnItem");
		Assert.Equal("所持しているアイテムの効果と個数を確認することができます。", Text("HeadRightBaseMessage"));
	}

	[Fact]
	public void Job25_TheBadEndingFadesToBlack()
	{
		// The black fade is well under way after 60 frames, and the bad ending scene has loaded
		// after 80 more.
		mainMgr.StartAllBlackFadeIn();
		Step(60);
		Assert.True(GameObject.Find("AllBlack").GetComponent<SpriteRenderer>().color.a > 0);
		Step(80);
		Assert.Equal("Endingbad", Engine.SceneName);
	}
}
