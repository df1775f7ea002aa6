using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// The creatures, the mate and the spawners.
public class CreatureJobs {
	public CreatureJobs() {
		Start();
	}

	[Fact]
	public void AnEnemyFightsThePlayer() {
		GameObject creature = Creature();
		Enemy(creature).enabled = true;
		Seconds(1f);
		Assert.Equal(95f, sim.health);
		Assert.Equal("attack", creature.animation.playingClip);
		creature.transform.position = new Vector3(0f, 0f, 40f);
		Seconds(0.35f);
		Assert.False(Enemy(creature).enabled);
		Assert.True(creature.GetComponent<EnemyIdleBehavior>().enabled);
		Enemy(BossOf(Scene.Get("AnimalSpawner"))).enabled = true;
		Assert.Equal("battleClip", sim.GetComponent<AudioSource>().clip.name);
	}

	[Fact]
	public void AnEnemyIsHurtAndDies() {
		GameObject creature = Creature();
		creature.animation.Play("idle");
		Enemy(creature).Bitten(5);
		HUDText text = Scene.Get("DamageText0").GetComponent<HUDText>();
		Assert.True(text.GetComponent<UIFollowTarget>().enabled);
		Assert.Contains(text.shown[0].text, new object[] { 5, 15 });
		Assert.Equal("hit", creature.animation.playingClip);
		int left = Enemy(creature).GetCurHealth();
		Enemy(creature).ReturnToIdle();
		Enemy(creature).Bitten(1);
		Assert.True(Enemy(creature).GetCurHealth() < left);
		Enemy(creature).Bitten(20, true);
		Assert.True(Enemy(creature).dead);
		Assert.Equal(150, sim.experience);
		Assert.False(text.GetComponent<UIFollowTarget>().enabled);
		Assert.Equal("death", creature.animation.playingClip);
		Seconds(47f);
		Assert.True(creature.transform.position.y < -1f);
		Seconds(1.1f);
		Assert.False(creature.activeSelf);
		Assert.Contains(creature, sim.GetDinosaurs());
		Assert.Equal(20, Enemy(creature).GetCurHealth());
		GameObject boss = BossOf(Scene.Get("AnimalSpawner"));
		Enemy(boss).Bitten(1000);
		Assert.Equal(1, PlayerPrefs.GetInt("DefeatedBoss"));
	}

	[Fact]
	public void CreatureLevelScaling() {
		EnemyAggressiveScript enemy = Enemy(Creature());
		enemy.UpdateStatsForLevel(5);
		Assert.Equal(40, Get<int>(enemy, "maxHealth"));
		Assert.Equal(7, Get<int>(enemy, "curAttackDamage"));
		Assert.Equal(156, Get<int>(enemy, "myExperience"));
	}

	[Fact]
	public void EnemyStun() {
		EnemyAggressiveScript enemy = Enemy(Creature());
		enemy.StunEnemy();
		Assert.True(Get<bool>(enemy, "stunned"));
		Assert.False(enemy.myAnimation.isPlaying);
		Seconds(1.05f);
		Assert.False(Get<bool>(enemy, "stunned"));
		EnemyAggressiveScript boss = Enemy(BossOf(Scene.Get("AnimalSpawner")));
		boss.StunEnemy();
		Assert.False(Get<bool>(boss, "stunned"));
	}

	[Fact]
	public void ACreatureNoticesThePlayer() {
		GameObject[] group = sim.GetDinosaurs().ToArray();
		foreach (GameObject creature in group) {
			Scene.Set(creature.GetComponent<EnemyBehaviorController>(), "chanceToReact", 1f);
			creature.GetComponent<EnemyBehaviorController>().PerimeterBreach(player.collider);
		}
		Assert.True(Enemy(group[0]).enabled);
		Assert.Equal("aggrivatedSound", group[0].audio.lastOneShot.name);
		Assert.False(Enemy(group[1]).enabled);
		Assert.True(group[2].GetComponent<EnemyEvasiveBehavior>().enabled);
		group[1].GetComponent<EnemyBehaviorController>().React();
		Assert.True(Enemy(group[1]).enabled);
		GameObject wanderer = Creature(2);
		wanderer.transform.position = new Vector3(0f, 0.5f, 61f);
		wanderer.transform.rotation = Quaternion.identity;
		wanderer.GetComponent<EnemyEvasiveBehavior>().enabled = false;
		Frames(1);
		Assert.Equal(0f, wanderer.transform.position.y, 3);
		Assert.NotEqual(0f, wanderer.transform.eulerAngles.y);
		EnemyAggressiveScript body = Enemy(group[0]);
		body.Bitten(100);
		player.SwipeEnemy(group[0]);
		Press(KeyCode.K);
		Assert.True(body.dead);
		Assert.False(body.enabled);
	}

	[Fact]
	public void IdleWandering() {
		GameObject[] group = sim.GetDinosaurs().ToArray();
		Vector3[] start = group.Select(c => c.transform.position).ToArray();
		Seconds(10f);
		Assert.Contains(group, c => Vector3.Distance(c.transform.position, start[System.Array.IndexOf(group, c)]) > 0.5f);
		group[0].GetComponent<EnemyIdleBehavior>().Eaten();
		Seconds(0.55f);
		Assert.False(group[0].activeSelf);
	}

	[Fact]
	public void RunningAway() {
		GameObject creature = Creature();
		EnemyEvasiveBehavior evasive = creature.GetComponent<EnemyEvasiveBehavior>();
		creature.GetComponent<EnemyIdleBehavior>().enabled = false;
		creature.transform.position = new Vector3(60f, 0f, -20f);
		evasive.enabled = true;
		Vector3 start = creature.transform.position;
		Seconds(2f);
		Assert.InRange(Vector3.Distance(creature.transform.position, start), 9f, 11f);
		Assert.Equal("run", creature.animation.playingClip);
		evasive.Spooked();
		Seconds(9.5f);
		Assert.True(evasive.enabled);
		Seconds(0.6f);
		Assert.False(evasive.enabled);
		Assert.True(creature.GetComponent<EnemyIdleBehavior>().enabled);
		GameObject runner = Scene.Get("Animal2");
		foreach (float heading in new float[] { 0f, 180f }) {
			runner.GetComponent<EnemyEvasiveBehavior>().enabled = false;
			runner.transform.position = new Vector3(0f, 0f, 20f);
			runner.transform.eulerAngles = new Vector3(0f, heading, 0f);
			runner.GetComponent<EnemyBehaviorController>().React();
			Assert.True(runner.transform.forward.z > 0.8f);
		}
	}

	[Fact]
	public void AMateFightsBesideThePlayer() {
		GameObject mate = Scene.Get("Mate");
		sim.FoundMate(mate);
		GameObject creature = Creature();
		creature.GetComponent<EnemyIdleBehavior>().enabled = false;
		player.BiteEnemy(creature);
		int health = Enemy(creature).GetCurHealth();
		Assert.True(mate.GetComponent<MateAggressiveScript>().enabled);
		Seconds(3f);
		Assert.True(Enemy(creature).GetCurHealth() <= health - 5);
		mate.tag = "Puppy";
		mate.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(1);
		Assert.Equal(0.5f, mate.transform.localScale.x);
	}

	[Fact]
	public void ProximitySpawner() {
		GameObject spawner = Scene.Get("AnimalSpawner");
		MovePlayer(new Vector3(0f, 0f, 8f));
		ProximityEnemySpawner proximity = spawner.GetComponent<ProximityEnemySpawner>();
		Assert.Equal(3, proximity.myDinos.Count);
		Assert.All(proximity.myDinos, c => Assert.True(c.activeSelf && Vector3.Distance(c.transform.position, spawner.transform.position) < 5f));
		GameObject boss = BossOf(spawner);
		Assert.True(boss.activeSelf);
		MovePlayer(new Vector3(0f, 0f, -30f));
		Seconds(10.1f);
		Assert.False(proximity.isActive);
		Assert.False(boss.activeSelf);
		Assert.Equal(6, Pool("dinosaurPool").Count(c => !c.activeSelf));
		MovePlayer(new Vector3(0f, 0f, 8f));
		Assert.Same(boss, BossOf(spawner));
		Assert.True(boss.activeSelf);
	}

	[Fact]
	public void FishAndSpiderKindsOfTheProximitySpawner() {
		foreach (string name in new string[] { "FishProximitySpawner", "SpiderSpawner" }) {
			GameObject spawner = Scene.Get(name);
			ProximityEnemySpawner proximity = spawner.GetComponent<ProximityEnemySpawner>();
			MovePlayer(spawner.transform.position);
			Assert.NotEmpty(proximity.myDinos);
			Assert.All(proximity.myDinos, c => Assert.True(c.activeSelf && Vector3.Distance(c.transform.position, spawner.transform.position) < 5f));
			MovePlayer(Vector3.zero);
			Seconds(10.1f);
			Assert.False(proximity.isActive);
			Assert.Empty(proximity.myDinos);
		}
	}

	[Fact]
	public void BarnSpawner() {
		GameObject spawner = Scene.Get("BarnSpawner");
		MovePlayer(spawner.transform.position);
		ProximityBarnSpawner barn = spawner.GetComponent<ProximityBarnSpawner>();
		Assert.Equal(3, barn.myDinos.Count);
		Assert.All(barn.myDinos, c => Assert.True(Mathf.Abs(c.transform.position.x - spawner.transform.position.x) <= 4.5f));
		MovePlayer(Vector3.zero);
		Seconds(5.1f);
		Assert.All(Pool("barnAnimalPool"), c => Assert.False(c.activeSelf));
	}

	[Fact]
	public void FishSpawner() {
		int first = 0;
		for (int i = 0; i < 160 && first == 0; i++) {
			Frames(1);
			first = Pool("snackFishPool").Count(f => f.activeSelf);
		}
		Assert.InRange(first, 5, 9);
		Seconds(3.1f);
		Assert.True(Pool("snackFishPool").Count(f => f.activeSelf) > first);
	}

	[Fact]
	public void FishAlongTheTrack() {
		Transform[] track = sim.GetTrack();
		GameObject fish = sim.GetSnackFish(1)[0];
		fish.transform.position = track[0].position + new Vector3(0f, 0f, -20f);
		Seconds(2f);
		Assert.True(fish.transform.position.z > track[0].position.z - 19f);
		fish.transform.position = track[0].position;
		Frames(2);
		Assert.True(Vector3.Angle(fish.transform.forward, track[1].position - fish.transform.position) < 1f);
		GameObject jump = new GameObject("JumpCollider") { tag = "JumpCollider" };
		jump.AddComponent<BoxCollider>().isTrigger = true;
		jump.transform.position = fish.transform.position;
		Frames(1);
		Assert.True(fish.rigidbody.velocity.y > 4f);
		GameObject pooler = new GameObject("AutoPooler") { tag = "AutoPooler" };
		pooler.AddComponent<BoxCollider>().isTrigger = true;
		pooler.transform.position = fish.transform.position;
		Frames(1);
		Assert.False(fish.activeSelf);
	}

	static GameObject BossOf(GameObject spawner) {
		if (Get<GameObject>(spawner.GetComponent<ProximityEnemySpawner>(), "myBoss") == null) {
			Vector3 back = player.transform.position;
			MovePlayer(spawner.transform.position);
			player.transform.position = back;
		}
		return Get<GameObject>(spawner.GetComponent<ProximityEnemySpawner>(), "myBoss");
	}
}
