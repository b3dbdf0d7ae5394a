/*
 * Plays an AI training game reached through the lobby clicks and popup messages a player would
 * cause, then checks how balls, blocks and skills behave on its board. Board reaches the started
 * game and may swap the slot's skills, and Shoot fires and steps frames to the first volley. The
 * small helpers read back active balls, the item count, block colliders and block counts. No
 * contact comes from a simulation: Collide and Trigger hand each one in through Host.Touch, and
 * the tests step time with Engine.RunFrames, so their frame counts set when each check runs.
 * FillBoard and AssertDiagonals set and check the 7 by 9 grid of blocks that the blade tests use.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Balls and skills on the game board of an AI training game started from the lobby.
public class BoardTests
{
	// The lobby's training start (FFA2) as a player clicks it; skills given replace the player's three, at level 1.
	static GameSlot Board(params int[] skills)
	{
		TestGame.Start();
		// The slot count is clicked before training mode, and then StartTraining goes to
		// PopupManager with 1. The board is read only after the Game object has turned active.
		TestGame.Find("PagePVP").SendMessage("OnClickedSlotCountFFA_2");
		TestGame.Find("PagePVP").SendMessage("OnClickedTrainingMode");
		TestGame.Find("PopupManager").SendMessage("StartTraining", 1);
		TestGame.Until(() => TestGame.Find("Game").activeSelf, 300);
		GameSlot slot = GameStage.Inst.m_gameSlot;
		// Without ids the slot keeps the skills it started with. Each id given becomes a SkillData
		// built by Init(id, 1, 1), in the order given, so the first id is skill slot 0 for
		// UseSkill(0).
		if (skills.Length > 0) slot.InitSkillData(skills.Select(id => { SkillData d = new SkillData(); d.Init(id, 1, 1); return d; }).ToArray());
		return slot;
	}

	// Shoots at angle (after using skill slot 0 if asked) and runs the BallWaitTick (3) steps to the first volley.
	static Ball Shoot(GameSlot slot, bool skill = false, int angle = 90)
	{
		// The skill is used before the Shot message so that it is already the last-used skill when
		// the shot is made.
		if (skill) slot.UseSkill(0);
		slot.gameObject.SendMessage("Shot", angle);
		Engine.RunFrames(3);
		// Only the first active ball comes back, although a MultiShot volley leaves three in
		// Active.
		return Active(slot)[0];
	}

	/// <summary>
	/// Balls that landed or ended are inactive and drop out. The order is the hierarchy order that
	/// GetComponentsInChildren returns, which the tests rely on when they take the first ball or
	/// use Skip(1).
	/// </summary>
	static Ball[] Active(GameSlot slot) { return slot.m_userBall.parentBall.GetComponentsInChildren<Ball>().Where(b => b.gameObject.activeSelf).ToArray(); }
	static int Items() { return Engine.Objects().Count(o => o.name == "ItemRandomBounce"); }
	/// <summary>
	/// Contacts go to the child named Collider, not to the ball or block object itself.
	/// </summary>
	static GameObject Col(Component c) { return c.transform.Find("Collider").gameObject; }
	static GameObject Block(GameSlot slot, int x, int y) { return Col(slot.m_blockList.GetBlock(x, y)); }
	/// <summary>
	/// A block's duration is the count these tests watch go down with each hit.
	/// </summary>
	static int Count(GameSlot slot, int x, int y) { return slot.m_blockList.GetBlock(x, y).duration; }

	// As the host's collide / trigger.
	static void Collide(GameObject a, GameObject b) { Host.Touch(true, a, b); }
	static void Collide(GameObject a, string name) { Collide(a, TestGame.Find(name)); }
	static void Trigger(GameObject a, GameObject b) { Host.Touch(false, a, b); }

	[Fact]
	public void ShotFiresVolleysEveryWaitTickAndEndsOnce()
	{
		GameSlot slot = Board(1, 4, 7);
		slot.m_ballCount = 4;
		slot.m_userBall.PreloadBallGameObject(6);	// the board never grows the pool past the first volley
		slot.UseSkill(0);
		slot.gameObject.SendMessage("Shot", 90);
		UILabel label = slot.m_userBall.m_goBallCountLabel;
		Assert.Equal("2", label.text);	// MultiShot: 4 * 50% volleys of 3 directions
		// Two frames are one short of BallWaitTick, so no ball is out yet.
		Engine.RunFrames(2);
		Assert.Empty(Active(slot));
		Engine.RunFrames(1);
		Ball[] balls = Active(slot);
		Assert.Equal(3, balls.Length);
		Assert.Equal("1", label.text);
		// The three directions lie 10 degrees apart around the 90 degrees aimed: 80, 90 and 100
		// degrees from Vector2.right, each within 1.
		for (int i = 0; i < 3; i++) Assert.Equal(80 + 10 * i, Vector2.Angle(balls[i].rigid.velocity, Vector2.right), 1);
		Assert.Equal(1500, balls[0].rigid.velocity.magnitude, 1);
		Assert.NotNull(slot.lastUseSkillData);
		// The second volley comes three frames after the first. After two frames nothing new is
		// out, and after the third there are three more, six active in all; with no volley left,
		// the count display hides.
		Engine.RunFrames(2);
		Assert.Equal(3, Active(slot).Length);
		Engine.RunFrames(1);
		Assert.Equal(6, Active(slot).Length);
		Assert.False(slot.m_userBall.m_goBallCount.activeSelf);
		Assert.Null(slot.lastUseSkillData);	// EndShotBall spent the skill
		slot.UseSkill(1);
		Engine.RunFrames(3);
		Assert.NotNull(slot.lastUseSkillData);	// and is not called again
	}

	/// <summary>
	/// Each row gives the skill id, the ball count, the expected volleys, the sprite and the power.
	/// With 10 balls, MultiShot gives 10 * 50% = 5 volleys and DoubleBall gives 20. Claymore and
	/// iron balls go out as a single volley, and JumpBall with 0 balls still gets one.
	/// </summary>
	[Theory]
	[InlineData(0, 10, 10, "ball_normal", 1)]
	[InlineData(1, 10, 5, "ball_normal", 1)]	// MultiShot
	[InlineData(4, 10, 20, "ball_normal", 1)]	// DoubleBall
	[InlineData(7, 10, 1, "ball_claymore", 1)]
	[InlineData(8, 10, 1, "ball_iron", 1)]
	[InlineData(11, 10, 10, "ball_berserker", 1)]
	[InlineData(14, 10, 10, "ball_enhance", 3)]	// EnhancePower
	[InlineData(19, 0, 1, "ball_jump", 1)]	// JumpBall: at least one volley
	[InlineData(23, 10, 10, "ball_electric", 1)]
	public void LastUsedSkillSetsVolleysBallAndPower(int skillId, int ballCount, int volleys, string sprite, int power)
	{
		// For skill id 0 the row hands over -1 as the slot's only skill, so 0 itself is never
		// passed to InitSkillData.
		GameSlot slot = Board(skillId == 0 ? -1 : skillId);
		slot.m_ballCount = ballCount;
		slot.UseSkill(0);
		slot.gameObject.SendMessage("Shot", 60);
		Assert.Equal(volleys.ToString(), slot.m_userBall.m_goBallCountLabel.text);
		Engine.RunFrames(3);
		Ball[] balls = Active(slot);
		// Only MultiShot puts three balls in one volley.
		Assert.Equal(skillId == 1 ? 3 : 1, balls.Length);
		Assert.Equal(sprite, balls[0].m_goBallSprite.spriteName);
		Assert.Equal(skillId == 8, balls[0] is BallIron);
		// EnhancePower alone raises the power, to 3.
		Assert.Equal(power, balls[0].power);
		Assert.Equal(skillId != 19, balls[0].m_colliderList[0].enabled);	// a jump ball flies through at first
	}

	[Fact]
	public void BonusBallsFlyUpFromThePointAndMayLandAtOnce()
	{
		GameSlot slot = Board(2, 1, 4);
		Ball first = Shoot(slot);
		slot.m_userBall.AddBallBySpecial(new Vector3(100, 300), 2, 3, 5);
		// Skip(1) leaves out the ball shot first, which stays first in hierarchy order.
		Ball[] bonus = Active(slot).Skip(1).ToArray();
		Assert.Equal(3, bonus.Length);
		foreach (Ball b in bonus)
		{
			Assert.Equal(new Vector3(100, 300), b.trans.position);
			Assert.Equal("ball_claymore", b.m_goBallSprite.spriteName);
			Assert.Equal(5, b.power);
			Assert.Equal(1200, b.rigid.velocity.magnitude, 1);
			Assert.False(b.m_goColliderWithBlockBoxGuard.activeSelf);
		}
		Collide(Col(first), "WallBottom");
		Collide(Col(bonus[0]), "WallBottom");
		Assert.True(first.gameObject.activeSelf);	// touched no block yet
		Assert.False(bonus[0].gameObject.activeSelf);
		// Only GuardBlock's skill data goes to bonus balls.
		slot.UseSkill(0);
		slot.m_userBall.AddBallBySpecial(Vector3.zero, 1, 1, 1);
		Assert.True(Active(slot).Last().m_goColliderWithBlockBoxGuard.activeSelf);
		// The random direction stays between DragAngleMin (10) and 170 degrees.
		for (int i = 0; i < 300; i++)
		{
			// The direction is random, so 300 draws are checked, and each must also move upward.
			first.ShotRandomForce(0, true);
			float angle = Vector2.Angle(first.rigid.velocity, Vector2.right);
			Assert.InRange(angle, 10 - 0.01f, 170 + 0.01f);
			Assert.True(first.rigid.velocity.y > 0);
		}
	}

	[Fact]
	public void BallLandsOnlyAfterABlockAndHandsOverItsPlace()
	{
		GameSlot slot = Board();
		Ball ball = Shoot(slot);
		Collide(Col(ball), "WallBottom");
		Assert.True(ball.gameObject.activeSelf);
		// Before this the floor did not stop the ball. This hit takes the block at (3, 8) to 9,
		// and after it the next floor touch lands the ball.
		Collide(Col(ball), Block(slot, 3, 8));
		Assert.Equal(9, Count(slot, 3, 8));
		// The ball is moved to x 250 first so the landing point can be seen in UserBall's position
		// afterwards.
		ball.trans.localPosition = new Vector3(250, 40);
		Collide(Col(ball), "WallBottom");
		Assert.False(ball.gameObject.activeSelf);
		Assert.Equal(250, slot.m_userBall.transform.position.x);	// the next shot starts there
	}

	[Fact]
	public void BerserkerGainsPowerPerCollisionUpToItsCap()
	{
		GameSlot slot = Board(11);
		Ball ball = Shoot(slot, true);
		Assert.Equal(1, ball.power);
		int[] expected = { 3, 5, 5 };	// param 0 = 2 per hit, param 1 = cap 5
		// Each left-wall hit adds 2 to the starting power of 1: 3, then 5, then held at the cap of
		// 5.
		foreach (int p in expected) { Collide(Col(ball), "WallLeft"); Assert.Equal(p, ball.power); }
	}

	[Fact]
	public void IdleBallEndsTenSecondsAfterItsLastCollision()
	{
		GameSlot slot = Board();
		Ball ball = Shoot(slot);
		// The idle time counts from the wall hit at frame 400, not from the shot. 490 frames after
		// that hit the ball is still out, and within 20 more frames it has ended.
		Engine.RunFrames(400);
		Collide(Col(ball), "WallLeft");
		Engine.RunFrames(490);
		Assert.True(ball.gameObject.activeSelf);
		Engine.RunFrames(20);
		Assert.False(ball.gameObject.activeSelf);
	}

	// CreateRandomCollisionWallCount is 8 and CreateRandomCollisionWallHeight 5 in SystemValue.csv.
	[Fact]
	public void LoopCountersRequestARandomBounceItem()
	{
		GameSlot slot = Board();
		Ball ball = Shoot(slot);
		// A fixed position gives every side-wall hit the same height, 400, so all of them count.
		ball.trans.localPosition = new Vector3(300, 400);
		// The first side-wall hit only marks the height; the next 8 within 5 of it count, once.
		for (int i = 0; i < 8; i++) Collide(Col(ball), i % 2 == 0 ? "WallLeft" : "WallRight");
		// Eight hits are the marking hit plus seven counted ones, one short of 8, so no item
		// appears yet. The ninth hit asks for an item, and the tenth adds none.
		Assert.Equal(0, Items());
		Collide(Col(ball), "WallLeft");
		Assert.Equal(1, Items());
		Collide(Col(ball), "WallRight");
		Assert.Equal(1, Items());
		// A block ends the run; a hit more than 5 higher neither counts nor ends it.
		Collide(Col(ball), Block(slot, 3, 8));
		// The heights alternate between 400 and 406, so every other hit is 6 higher.
		for (int i = 0; i < 8; i++) { ball.trans.localPosition = new Vector3(300, 400 + 6 * (i % 2)); Collide(Col(ball), "WallLeft"); }
		Assert.Equal(1, Items());
		// Portal and ignore-block hits ask again on each hit from the 8th on.
		for (int i = 0; i < 8; i++) ball.CollideBlackhole();
		Assert.Equal(2, Items());
		ball.CollideBlackhole();
		Assert.Equal(3, Items());
		Collide(Col(ball), Block(slot, 3, 8));
		ball.CollideBlackhole();
		Assert.Equal(3, Items());
		// ResetCollideIgnoreBlock after seven hits starts the count again. One hit plus seven more
		// then reach 8 and give the fourth item.
		for (int i = 0; i < 7; i++) ball.CollideIgnoreBlock();
		ball.ResetCollideIgnoreBlock();
		ball.CollideIgnoreBlock();
		Assert.Equal(3, Items());
		for (int i = 0; i < 7; i++) ball.CollideIgnoreBlock();
		Assert.Equal(4, Items());
		// A ball shot without counting never asks.
		ball.Shot(Vector2.up, 0, false);
		for (int i = 0; i < 9; i++) ball.CollideBlackhole();
		Assert.Equal(4, Items());
	}

	/// <summary>
	/// Aimed at 60 degrees, the ball heads right, so it passes the left wall and explodes on the
	/// right one. At 120 degrees it heads left. In the third row the floor is passed and the top
	/// wall sets off the explosion.
	/// </summary>
	[Theory]
	[InlineData(60, "WallLeft", "WallRight")]
	[InlineData(120, "WallRight", "WallLeft")]
	[InlineData(120, "WallBottom", "WallTop")]
	public void IronBallBreaksBlocksAndExplodesOnTheWallAhead(int angle, string passes, string explodes)
	{
		GameSlot slot = Board(8);
		BallIron iron = (BallIron)Shoot(slot, true, angle);
		// The trigger takes the block at (3, 8) straight to 0.
		Trigger(Col(iron), Block(slot, 3, 8));
		Assert.Equal(0, Count(slot, 3, 8));
		Trigger(Col(iron), TestGame.Find(passes));
		Assert.True(iron.m_goBallSprite.gameObject.activeSelf);
		Trigger(Col(iron), TestGame.Find(explodes));
		Assert.Equal(Vector2.zero, iron.rigid.velocity);
		Assert.False(iron.m_goBallSprite.gameObject.activeSelf);
		Assert.True(TestGame.Find("Effect_SkillIronBallBomb").activeSelf);
		// The ball object stays on for 70 frames after the explosion and is gone by 80.
		Engine.RunFrames(70);
		Assert.True(iron.gameObject.activeSelf);
		Engine.RunFrames(10);
		Assert.False(iron.gameObject.activeSelf);
	}

	[Fact]
	public void PreviewStopsAtTheFloorOrPastItsDistinctBlocks()
	{
		GameSlot slot = Board();
		BallShowPreBall pre = TestGame.Get<BallShowPreBall>("PreBall");
		slot.gameObject.SendMessage("Aim", 90);	// the scene allows two blocks
		// At 90 degrees the preview goes straight up, with x within 0.001, and starts from the
		// parent ball's position.
		Assert.True(pre.rigid.velocity.y > 0 && Mathf.Abs(pre.rigid.velocity.x) < 0.001f);
		Assert.Equal(slot.m_userBall.parentBall.transform.position, pre.trans.position);
		// The floor does not stop the preview before a block is touched, and the same block
		// touched twice counts only once. The floor touched after a block does stop it and sets
		// its velocity to zero.
		Collide(Col(pre), "WallBottom");
		Collide(Col(pre), Block(slot, 0, 8));
		Collide(Col(pre), Block(slot, 0, 8));
		Assert.True(pre.gameObject.activeSelf);
		Collide(Col(pre), "WallBottom");
		Assert.False(pre.gameObject.activeSelf);
		Assert.Equal(Vector2.zero, pre.rigid.velocity);
		Assert.Equal(0, slot.m_userBall.transform.position.x);	// UserBall is not told
		// Past the max: block 0 counts again on the next aim, and a third block is one too many.
		slot.gameObject.SendMessage("Aim", 60);
		Collide(Col(pre), Block(slot, 0, 8));
		Collide(Col(pre), Block(slot, 1, 8));
		Assert.True(pre.gameObject.activeSelf);
		Collide(Col(pre), Block(slot, 2, 8));
		Assert.False(pre.gameObject.activeSelf);
	}

	[Fact]
	public void PortalMovesABallOnItsSecondEntryAndEndsAfterItsTime()
	{
		GameSlot slot = Board(35);
		Beyond beyond = slot.m_beyond;
		slot.UseSkill(0);	// 5 seconds
		Assert.True(beyond.gameObject.activeSelf && beyond.isPlaying);
		Ball ball = Shoot(slot);
		GameObject portal = TestGame.Find("BeyondCollider");
		// The ball is placed at (120, 50) so that any move shows in its position.
		ball.trans.localPosition = new Vector3(120, 50);
		// The first entry only marks the ball; it stays where it was.
		Trigger(portal, Col(ball));
		Assert.Equal(new Vector3(120, 50), ball.trans.position);
		// A wall and two entries of the preview ball move nothing; the preview stays at (0, 0).
		Trigger(portal, TestGame.Find("WallLeft"));
		Trigger(portal, Col(TestGame.Get<Ball>("PreBall")));
		Trigger(portal, Col(TestGame.Get<Ball>("PreBall")));
		Assert.Equal(new Vector3(0, 0), TestGame.Get<Ball>("PreBall").trans.localPosition);
		// The second entry moves the ball up to y 700 and keeps its x.
		Trigger(portal, Col(ball));
		Assert.Equal(new Vector3(120, 700), ball.trans.position);	// the pair's height
		Assert.True(TestGame.Find("TriggerFlash").activeSelf);
		// The flash is off within 6 frames of the move.
		Engine.RunFrames(6);
		Assert.False(TestGame.Find("TriggerFlash").activeSelf);
		slot.UseSkill(0);	// adds 5 seconds
		Engine.RunFrames(465);	// 9.6 s after the first
		Assert.True(beyond.isPlaying);
		Engine.RunFrames(30);
		Assert.False(beyond.isPlaying);
		Assert.True(beyond.gameObject.activeSelf);	// the closing effect plays first
		Engine.RunFrames(60);
		Assert.False(beyond.gameObject.activeSelf);
		// Switched off, the next cast counts from then.
		slot.UseSkill(0);
		Engine.RunFrames(240);
		Assert.True(beyond.isPlaying);
		Engine.RunFrames(20);
		Assert.False(beyond.isPlaying);
		// Cast again while the closing effect plays: a full new time.
		Engine.RunFrames(20);
		slot.UseSkill(0);
		Engine.RunFrames(240);
		Assert.True(beyond.isPlaying && beyond.gameObject.activeSelf);
	}

	static void FillBoard(GameSlot slot)
	{
		// All 63 cells of the 7 by 9 grid get a count of 10, so every cut shows as 5.
		for (int x = 0; x < 7; x++) for (int y = 0; y < 9; y++) slot.m_blockList.SetBlock(x, y, 10);
	}

	// Blocks on the diagonals y - x = lo..hi lose 50% (10 to 5), the rest keep 10.
	static void AssertDiagonals(GameSlot slot, int lo, int hi)
	{
		// With lo 0 and hi 2, the blocks (0, 0), (0, 2) and (2, 4) lie on cut diagonals, while (1,
		// 0) and (0, 3) do not.
		for (int x = 0; x < 7; x++) for (int y = 0; y < 9; y++)
			Assert.True(Count(slot, x, y) == (y - x >= lo && y - x <= hi ? 5 : 10), "block " + x + "," + y);
	}

	[Fact]
	public void BladeSkillCutsThreeDiagonalsAndLeaves()
	{
		GameSlot slot = Board(9);
		FillBoard(slot);
		slot.UseSkill(0);	// 3 lines, 50%
		// At 25 frames nothing is cut yet, so (0, 0) keeps 10. By 40 frames the three diagonals 0
		// to 2 have been cut.
		Engine.RunFrames(25);
		Assert.Equal(10, Count(slot, 0, 0));
		Engine.RunFrames(15);
		AssertDiagonals(slot, 0, 2);
		Assert.True(slot.m_blade.isPlaying);
		// 55 frames later the blade has stopped and is switched off.
		Engine.RunFrames(55);
		Assert.False(slot.m_blade.isPlaying || slot.m_blade.gameObject.activeSelf);
	}

	/// <summary>
	/// One line cuts only diagonal 1, three lines cut 0 to 2 and four lines cut -1 to 2. The lines
	/// grow out from diagonal 1, and the extra line of an even count goes below.
	/// </summary>
	[Theory]
	[InlineData(1, 1, 1)]
	[InlineData(4, -1, 2)]
	public void BladeLineCountCentresTheDiagonals(int lines, int lo, int hi)
	{
		GameSlot slot = Board();
		FillBoard(slot);
		// The blade is switched on and given its line count and 50 directly, without any skill
		// being used.
		slot.m_blade.gameObject.SetActive(true);
		slot.m_blade.Init(slot.m_blockList, lines, 50);
		Engine.RunFrames(40);
		AssertDiagonals(slot, lo, hi);
	}

	[Fact]
	public void UfoBeamsTheChosenColumnsAndLeaves()
	{
		GameSlot slot = Board(16);
		slot.UseSkill(0);	// 2 columns, 50%
		// Nothing is beamed in the first 95 frames; by 105 frames two columns are halved.
		Engine.RunFrames(95);
		Assert.All(Enumerable.Range(0, 7), x => Assert.Equal(10, Count(slot, x, 8)));
		Engine.RunFrames(10);
		int[] hit = Enumerable.Range(0, 7).Where(x => Count(slot, x, 8) == 5).ToArray();
		Assert.Equal(2, hit.Length);
		// Rows 7 and 8 agree in every column, so a beam cuts its column at both rows.
		Assert.All(Enumerable.Range(0, 7), x => Assert.Equal(Count(slot, x, 8), Count(slot, x, 7)));
		Transform beams = slot.m_ufo.m_grid.transform;
		// Beam child x is on exactly for the columns that were hit.
		for (int x = 0; x < 7; x++) Assert.Equal(hit.Contains(x), beams.GetChild(x).gameObject.activeSelf);
		// The UFO still plays 300 frames in, and by 320 frames it has left and is switched off.
		Engine.RunFrames(195);
		Assert.True(slot.m_ufo.isPlaying);
		Engine.RunFrames(20);
		Assert.False(slot.m_ufo.isPlaying || slot.m_ufo.gameObject.activeSelf);
	}

	[Fact]
	public void UfoSkipsColumnsOffTheBoardAndRepeatsRepeatedOnes()
	{
		GameSlot slot = Board();
		slot.m_ufo.gameObject.SetActive(true);
		// Columns -1 and 7 lie outside 0 to 6 and change nothing. Column 2 comes twice and is
		// beamed twice.
		slot.m_ufo.Init(slot.m_blockList, Vector3.zero, new System.Collections.Generic.List<int> { -1, 2, 2, 7 }, 50);
		Engine.RunFrames(110);
		Assert.Equal(2, Count(slot, 2, 8));	// 10 - 5, then 5 - 3
		Assert.All(new[] { 0, 1, 3, 4, 5, 6 }, x => Assert.Equal(10, Count(slot, x, 8)));
	}
}
