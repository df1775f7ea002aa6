/*
 * Each fact starts a game through the Game helpers, drives it with direct calls, sends and moves,
 * and then asserts one group of rules. The rules cover pools, experience levels, the target bar,
 * player death, enemy distance bands, crits, the spawner and the player's refusals. Waits are
 * Seconds or Frames calls sized to land just before or just after a timer, so changing a timer in
 * the game moves these thresholds.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// The rules that the jobs rest on: SimManager's pools, level, target and death; the enemy's bands,
// crits and death; the proximity spawner's hand-back; the player's cooldowns and refusals.
public class Rules {
	/// <summary>
	/// xUnit builds a new Rules for every fact, so Start gives each test its own fresh game.
	/// </summary>
	public Rules() {
		Start();
	}

	[Fact]
	public void PoolsHandOutGroupsAndTakeBackRestoredCreatures() {
		Assert.Equal(3, sim.GetDinosaurs().Count);
		GameObject eaten = Creature();
		// A fresh creature is expected to carry 5 attack damage, and taking it is expected to
		// leave the pool of three empty.
		Assert.Equal(5, Get<int>(Enemy(eaten), "curAttackDamage"));
		Assert.Empty(sim.GetDinosaurs());
		player.EatSnack(eaten);
		// After 0.55 seconds the eaten creature must be unparented, collidable, non-kinematic and
		// back as the only pooled creature.
		Seconds(0.55f);
		Assert.Null(eaten.transform.parent);
		Assert.True(eaten.collider.enabled);
		Assert.False(eaten.rigidbody.isKinematic);
		Assert.Equal(new GameObject[] { eaten }, sim.GetDinosaurs());
		Assert.Equal(2, sim.GetSnackFish(2).Count);
	}

	[Fact]
	public void EachLevelTakesItsShareOfExperience() {
		sim.health = 10f;
		// 299 experience stays at level 1 and one more reaches level 2, so a level costs 300; 600
		// more then gives level 4, with attack damage 4.
		sim.KilledEnemy(299, null, "Animal0");
		Assert.Equal(1, sim.level);
		sim.KilledEnemy(1, null, "Animal0");
		Assert.Equal(2, sim.level);
		// Levelling up refills health from 10 to 100.
		Assert.Equal(100f, sim.health);
		sim.KilledEnemy(600, null, "Animal0");
		Assert.Equal(4, sim.level);
		Assert.Equal(4, player.attackDamage);
	}

	[Fact]
	public void TheTargetSwitchesTheFamilyOnAndOff() {
		GameObject mate = Scene.Get("Mate");
		sim.FoundMate(mate);
		GameObject[] group = sim.GetDinosaurs().ToArray();
		sim.UpdateTargetEnemy(group[0], "Animal0", 0.5f);
		Assert.True(mate.GetComponent<MateAggressiveScript>().enabled);
		Assert.True(Scene.Get("targetBar").activeSelf);
		// An update from an enemy that is not the current target is ignored, so the bar keeps 0.5.
		sim.UpdateTargetFromEnemy(group[1], "Animal1", 0.1f);
		Assert.Equal(0.5f, Scene.Get("targetBar").GetComponent<UISlider>().sliderValue);
		sim.UpdateTargetFromEnemy(group[0], "Animal0", 0.3f);
		Assert.Equal(0.3f, Scene.Get("targetBar").GetComponent<UISlider>().sliderValue);
		sim.LoseTarget();
		Assert.Null(sim.curTarget);
		Assert.False(mate.GetComponent<MateAggressiveScript>().enabled);
		Assert.False(Scene.Get("targetBar").activeSelf);
	}

	[Fact]
	public void ThePlayerDiesOncePerLife() {
		sim.PlayerKilled();
		Seconds(2f);
		// A second kill call during the 2 seconds after the first is ignored, and 3.1 seconds
		// after the first the player is alive again.
		sim.PlayerKilled();
		Seconds(1.1f);
		Assert.True(Get<bool>(player, "isAlive"));
		sim.PlayerHit(100);
		Assert.False(Get<bool>(player, "isAlive"));
	}

	[Fact]
	public void AnEnemyChoosesByDistanceBand() {
		GameObject creature = Creature();
		// Zero speed keeps the creature 8 units away, inside the band where it walks forward.
		Scene.Set(Enemy(creature), "movementSpeed", 0f);
		creature.transform.position = new Vector3(0f, 0f, 8f);
		Enemy(creature).enabled = true;
		Seconds(0.35f);
		Assert.Equal("walkForward", creature.animation.playingClip);
		creature.transform.position = new Vector3(0f, 0f, 20f);
		// At 20 units it stays enabled for 10 seconds and is disabled 0.35 seconds later.
		Seconds(10f);
		Assert.True(Enemy(creature).enabled);
		Seconds(0.35f);
		Assert.False(Enemy(creature).enabled);
		EnemyAggressiveScript boss = Enemy(Creature());
		boss.isBoss = true;
		// A boss still acts at 45 units but gives up at 60.
		boss.transform.position = new Vector3(0f, 0f, 45f);
		boss.enabled = true;
		Seconds(0.35f);
		Assert.True(boss.enabled);
		boss.transform.position = new Vector3(0f, 0f, 60f);
		Seconds(0.35f);
		Assert.False(boss.enabled);
	}

	[Fact]
	public void CritsAndInstakillsSetTheDamage() {
		EnemyAggressiveScript enemy = Enemy(Creature());
		// A crit on 20 health takes 12, three times the bite of 4; the instakill flag then drops
		// health to 0 whatever the bite.
		enemy.Bitten(4, true);
		Assert.Equal(20 - 12, enemy.GetCurHealth());
		enemy.Bitten(1, false, true);
		Assert.Equal(0, enemy.GetCurHealth());
		Assert.True(enemy.dead);
		// Biting a dead enemy returns false.
		Assert.False(enemy.Bitten(5));
		Assert.Equal(150, sim.experience);
		sim.KilledEnemy(1200, null, "Animal0");
		EnemyAggressiveScript next = Enemy(Creature(1));
		// Ten stacks make the swipe an instakill, shown as the last notice.
		Scene.Set(player, "stackCount", 10);
		player.SwipeEnemy(next.gameObject);
		Assert.True(next.dead);
		Assert.Equal("Instakill", Scene.Get("NoticeText").GetComponent<HUDText>().shown.Last().text);
	}

	[Fact]
	public void TheProximitySpawnerWaitsForBusyCreatures() {
		ProximityEnemySpawner spawner = Scene.Get("AnimalSpawner").GetComponent<ProximityEnemySpawner>();
		MovePlayer(new Vector3(0f, 0f, 8f));
		GameObject busy = spawner.myDinos[0];
		busy.GetComponent<EnemyEvasiveBehavior>().enabled = true;
		// Leaving while a creature is busy and then returning keeps the spawner active past 21
		// seconds.
		MovePlayer(new Vector3(0f, 0f, -30f));
		MovePlayer(new Vector3(0f, 0f, 8f));
		Seconds(21f);
		Assert.True(spawner.isActive);
		busy.GetComponent<EnemyEvasiveBehavior>().enabled = true;
		MovePlayer(new Vector3(0f, 0f, -30f));
		// After leaving, a busy creature holds the spawner open past 10.1 seconds; by 20.2 seconds
		// the spawner and the creature are both off.
		Seconds(10.1f);
		Assert.True(spawner.isActive);
		Assert.True(busy.activeSelf);
		Seconds(10.1f);
		Assert.False(spawner.isActive);
		Assert.False(busy.activeSelf);
	}

	[Fact]
	public void ThePlayerIsRefusedWithoutEnergyWhileSwimmingAndOnTheDead() {
		sim.energy = 0f;
		// With no energy, each action is refused and its flag stays true.
		Send("Roar");
		Send("Attack");
		Send("Jump");
		Assert.True(Get<bool>(player, "canRoar"));
		Assert.True(Get<bool>(player, "canAttack"));
		Assert.True(Get<bool>(player, "canJump"));
		sim.energy = 100f;
		Send("Roar");
		Seconds(0.6f);
		// A second roar 0.6 seconds after the first still finds the cooldown running.
		Send("Roar");
		Assert.False(Get<bool>(player, "canRoar"));
		player.EnterWater();
		// Stealth is refused in water.
		Send("ToggleStealthMode");
		Assert.False(player.isStealthed);
		EnemyAggressiveScript dead = Enemy(Creature());
		dead.Bitten(100);
		// Biting an enemy already at zero health must not lock on.
		player.BiteEnemy(dead.gameObject);
		Assert.False(Get<bool>(player, "lockedOnEnemy"));
		Assert.True(dead.GetCurHealth() <= 0);
	}
}
