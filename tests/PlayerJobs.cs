using UnityEngine;
using Xunit;
using static Game;

// The player's keys, HUD messages and public calls, and SimManager's answers.
public class PlayerJobs {
	public PlayerJobs() {
		Start();
	}

	[Fact]
	public void WalkAndTurn() {
		Hold(KeyCode.W, 50);
		Assert.True(player.transform.position.z > 1.5f);
		Assert.Equal("walk", Body.playingClip);
		Hold(KeyCode.D, 25);
		Assert.InRange(player.transform.eulerAngles.y, 40f, 50f);
		Send("FreeCamera");
		player.fullJoystick.position = new Vector2(20f, 0f);
		Frames(10);
		Assert.InRange(player.transform.eulerAngles.y, 89f, 91f);
		Assert.True(player.rigidbody.velocity.x > 2f);
	}

	[Fact]
	public void Jump() {
		Send("Jump");
		Seconds(0.5f);
		Assert.True(player.transform.position.y > 1.5f);
		Assert.Equal("jumpingLoop", Body.playingClip);
		Seconds(1.5f);
		Assert.Equal(0f, player.transform.position.y, 2);
	}

	[Fact]
	public void Run() {
		Press(KeyCode.L);
		Hold(KeyCode.W, 50);
		Assert.InRange(player.rigidbody.velocity.z, 9f, 10.1f);
		Assert.Equal(70f, Get<Camera>(player, "playerCamera").fieldOfView, 1);
		Assert.True(Get<ParticleSystem>(player, "runDustParticles").isPlaying);
		Assert.InRange(sim.energy, 85f, 95f);
		sim.energy = 0.1f;
		Frames(2);
		Assert.False(Get<bool>(player, "isRunning"));
		Seconds(0.5f);
		Assert.Equal(60f, Get<Camera>(player, "playerCamera").fieldOfView, 1);
	}

	[Fact]
	public void Bite() {
		Press(KeyCode.J);
		Assert.Equal("attack", Body.playingClip);
		Assert.True(Get<CapsuleCollider>(player, "mouthCollider").enabled);
		Assert.True(Fill("biteButton") > 0.9f);
		Seconds(0.15f);
		Assert.False(Get<CapsuleCollider>(player, "mouthCollider").enabled);
		Seconds(0.4f);
		Assert.Equal(0f, Fill("biteButton"));
		Assert.True(Get<bool>(player, "canAttack"));
	}

	[Fact]
	public void TailSwipe() {
		Press(KeyCode.H);
		Assert.Equal("attack2", Body.playingClip);
		Assert.True(Get<SphereCollider>(player, "swipeCollider").enabled);
		Seconds(0.35f);
		Assert.False(Get<SphereCollider>(player, "swipeCollider").enabled);
		Assert.True(Fill("swipeButton") > 0.5f);
		Seconds(0.7f);
		Assert.True(Get<bool>(player, "canAttack2"));
	}

	[Fact]
	public void Roar() {
		MovePlayer(new Vector3(0f, 0f, 8f));
		GameObject boss = Get<GameObject>(Scene.Get("AnimalSpawner").GetComponent<ProximityEnemySpawner>(), "myBoss");
		GameObject creature = Creature();
		Press(KeyCode.K);
		Assert.Equal("roar", Body.playingClip);
		Assert.True(Get<SphereCollider>(player, "roarCollider").enabled);
		Assert.True(Enemy(creature).enabled);
		Assert.True(Enemy(boss).enabled);
		Assert.False(Enemy(Pool("barnAnimalPool")[0]).enabled);
		Seconds(0.25f);
		Assert.False(Get<SphereCollider>(player, "roarCollider").enabled);
		Assert.True(Fill("roarButton") > 0.8f);
		Seconds(2f);
		Assert.True(Get<bool>(player, "canRoar"));
	}

	[Fact]
	public void Stealth() {
		Send("ToggleStealthMode");
		Material material = Get<Material>(player, "myMaterial");
		Assert.True(player.isStealthed);
		Assert.Equal("Transparent/Diffuse", material.shader.name);
		Assert.Equal(0.2f, material.color.a, 3);
		GameObject creature = Creature();
		creature.GetComponent<EnemyBehaviorController>().PerimeterBreach(player.collider);
		Assert.False(Enemy(creature).enabled);
		Press(KeyCode.J);
		Assert.False(player.isStealthed);
		Assert.True(Get<bool>(player, "forceCrit"));
		Send("ToggleStealthMode");
		Assert.False(player.isStealthed);
		Seconds(5f);
		Send("ToggleStealthMode");
		Assert.True(player.isStealthed);
	}

	[Fact]
	public void Drink() {
		MovePlayer(new Vector3(0f, 0f, 70f));
		Assert.True(Scene.Get("drinkButton").activeSelf);
		sim.water = 50f;
		Send("Drink");
		Frames(1);
		Assert.True(sim.water > 70f);
		Assert.Equal("drink", Body.playingClip);
		MovePlayer(Vector3.zero);
		Assert.False(Scene.Get("drinkButton").activeSelf);
	}

	[Fact]
	public void EatFromTheGround() {
		GameObject body = Creature();
		sim.food = 50f;
		player.ShowEatAction(body);
		Assert.True(Scene.Get("EatButton").activeSelf);
		Send("StartEating");
		Seconds(1f);
		Assert.InRange(Get<UISlider>(player, "eatSlider").sliderValue, 0.4f, 0.6f);
		Seconds(1.1f);
		Assert.True(sim.food > 70f);
		Assert.False(body.activeSelf);
		Assert.False(Scene.Get("EatButton").activeSelf);
	}

	[Fact]
	public void BiteAnEnemy() {
		GameObject creature = Creature();
		player.BiteEnemy(creature);
		int damage = 20 - Enemy(creature).GetCurHealth();
		Assert.True(damage == 2 || damage == 6);
		Assert.Equal(creature.transform, sim.curTarget);
		Assert.Equal(Enemy(creature).GetCurHealthPercentage(), Get<UISlider>(sim, "targetBar").sliderValue);
		Assert.True(Get<bool>(player, "lockedOnEnemy"));
	}

	[Fact]
	public void SwipeAnEnemyAndCarryPrey() {
		GameObject creature = Creature();
		player.SwipeEnemy(creature);
		int damage = 20 - Enemy(creature).GetCurHealth();
		Assert.True(damage == 4 || damage == 12);
		Enemy(creature).Bitten(100);
		player.SwipeEnemy(creature);
		Assert.Equal(Get<Transform>(player, "mouthTreatPosition"), creature.transform.parent);
		Assert.True(creature.GetComponent<EnemyBehaviorController>().isGrabbed);
		Frames(1);
		Press(KeyCode.H);
		Assert.Null(creature.transform.parent);
		Assert.False(creature.GetComponent<EnemyBehaviorController>().isGrabbed);
	}

	[Fact]
	public void StingAndStun() {
		GameObject creature = Creature();
		player.StingEnemy(creature);
		Assert.Equal(20 - 18, Enemy(creature).GetCurHealth());
		player.StunEnemy(creature);
		Assert.True(Get<bool>(Enemy(creature), "stunned"));
		Seconds(1.05f);
		Assert.False(Get<bool>(Enemy(creature), "stunned"));
	}

	[Fact]
	public void EatASnackOrAFish() {
		GameObject snack = Creature();
		sim.food = 10f;
		player.EatSnack(snack);
		Assert.Equal(Get<CapsuleCollider>(player, "mouthCollider").transform, snack.transform.parent);
		Assert.True(snack.rigidbody.isKinematic);
		Seconds(0.55f);
		Assert.False(snack.activeSelf);
		Assert.Null(snack.transform.parent);
		GameObject fish = sim.GetSnackFish(1)[0];
		player.EatFish(fish);
		Seconds(0.55f);
		Assert.False(fish.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("DinosEaten"));
		player.EatEgg(Scene.Get("Fossil"));
		Assert.Equal(1, PlayerPrefs.GetInt("EggsEaten"));
		Assert.True(sim.food > 80f);
	}

	[Fact]
	public void Swim() {
		GameObject mate = Scene.Get("Mate");
		sim.FoundMate(mate);
		player.EnterWater();
		Assert.False(player.rigidbody.useGravity);
		Assert.Equal("swim", Body.playingClip);
		Assert.True(Scene.Get("WaterControls").activeSelf);
		Assert.True(mate.GetComponent<MateAggressiveScript>().isInWater);
		Send("StartSwimUp");
		Frames(20);
		Assert.True(player.transform.position.y > 2f);
		Send("StopSwimUp");
		Send("StartSwimDown");
		Frames(30);
		Assert.True(player.rigidbody.velocity.y < 0f);
		player.LeaveWater();
		Assert.True(player.rigidbody.useGravity);
		Assert.False(mate.GetComponent<MateAggressiveScript>().isInWater);
	}

	[Fact]
	public void Zones() {
		MovePlayer(Scene.Get("Fossil").transform.position);
		Assert.Equal(1, PlayerPrefs.GetInt("Fossil1"));
		Assert.False(Scene.Get("Fossil").activeSelf);
		sim.health = 50f;
		MovePlayer(Scene.Get("Den").transform.position);
		Seconds(1f);
		Assert.True(sim.health > 55f);
		MovePlayer(Scene.Get("Mate").transform.position);
		Assert.Contains(Scene.Get("Mate"), sim.family);
		MovePlayer(Scene.Get("CaveZone").transform.position);
		Assert.Equal("caveClip", sim.GetComponent<AudioSource>().clip.name);
		MovePlayer(Vector3.zero);
		Assert.Equal("levelClip", sim.GetComponent<AudioSource>().clip.name);
		Assert.DoesNotContain(Scene.Get("Mate"), sim.family);
		MovePlayer(Scene.Get("DeathCollider").transform.position);
		Assert.False(Get<bool>(player, "isAlive"));
		Assert.Equal("death", Body.playingClip);
	}

	[Fact]
	public void HurtDieAndRespawn() {
		player.HurtPlayer(30);
		Assert.Equal(70f, sim.health);
		Assert.Equal(-30, Scene.Get("PlayerHudText").GetComponent<HUDText>().shown[0].text);
		Send("Jump");
		Seconds(0.2f);
		player.HurtPlayer(70);
		Assert.False(Get<bool>(player, "isAlive"));
		player.transform.position = new Vector3(3f, 0f, 3f);
		Seconds(3.1f);
		Assert.True(Get<bool>(player, "isAlive"));
		Assert.Equal(Vector3.zero, player.transform.position);
		Assert.Equal(100f, sim.health);
		Send("Jump");
		Assert.Equal("jump", Body.playingClip);
	}

	[Fact]
	public void LevelUp() {
		sim.KilledEnemy(300, null, "Animal0");
		Assert.Equal(2, sim.level);
		Assert.Equal(3, player.attackDamage);
		Assert.Equal(1.0125f, player.transform.localScale.x, 4);
		Assert.True(Scene.Get("Player.levelUpParticleEffect").GetComponent<ParticleSystem>().isPlaying);
		Assert.Equal("roar", Body.playingClip);
		Seconds(1.05f);
		Assert.True(Get<bool>(player, "isAlive"));
		player.Sleep();
		Assert.Equal("sleep", Body.playingClip);
		player.WakeUp();
		Assert.Equal("idle", Body.playingClip);
		player.PlayFamilyRoar();
		Assert.Equal("roarFamilySoundClip", player.audio.lastOneShot.name);
	}

	[Fact]
	public void WaterCannon() {
		Send("Attack3");
		Seconds(1f);
		Assert.InRange(sim.water, 75f, 85f);
		Send("StopAttack3");
		Seconds(1f);
		Assert.True(sim.water > 75f);
		sim.water = 0.1f;
		Send("Attack3");
		Frames(2);
		Assert.False(Get<bool>(player, "isShootingCannon"));
	}
}
