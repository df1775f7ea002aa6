/*
 * Each fact checks one world piece through the Game helpers: the loading screen, the fireball and
 * its explosion, grass that follows the player, the skill button's cooldown fill, small visual
 * effects, and the river tool types.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Game;

// The loading screen, the fireball, the grass, the HUD and the small parts.
public class WorldJobs {
	[Fact]
	public void LoadingScreen() {
		Scene.Register();
		// Loading level 0 is expected to move on to level 1 within a frame and set up a player.
		Host.LoadLevel(0);
		Frames(1);
		Assert.Equal(1, Application.loadedLevel);
		Assert.NotNull(Scene.player);
	}

	[Fact]
	public void FireballAndExplosion() {
		Start();
		// After 2 seconds the fireball is gone and exactly one explosion is active.
		Seconds(2f);
		Assert.False(Scene.Get("Fireball"));
		GameObject explosion = Host.objects.Single(o => o.GetComponent<ExplosionScript>() != null && o.activeInHierarchy);
		GameObject creature = Creature();
		creature.transform.position = explosion.transform.position;
		MovePlayer(explosion.transform.position);
		// The blast costs the player 6 health; the creature loses 6, or 18 on a triple crit.
		Assert.Equal(94f, sim.health);
		Assert.Contains(Enemy(creature).GetCurHealth(), new int[] { 20 - 6, 20 - 18 });
	}

	[Fact]
	public void Grass() {
		Start();
		GameObject grass = Scene.Get("Grass");
		Assert.InRange(Vector3.Distance(grass.transform.position, Vector3.zero), 0.1f, 29f);
		MovePlayer(grass.transform.position);
		// After a 100 unit move the grass lies within 29 units of the player.
		MovePlayer(new Vector3(0f, 0f, 100f));
		Assert.InRange(Vector3.Distance(grass.transform.position, player.transform.position), 0f, 29f);
	}

	[Fact]
	public void SkillButton() {
		Start();
		SkillButton button = Scene.Get("roarButton").GetComponent<SkillButton>();
		Assert.False(button.InUseSkill());
		button.Fire(1f);
		Seconds(0.5f);
		// A 1 second fire is half drained at 0.5 seconds and empty by 1.05.
		Assert.InRange(Fill("roarButton"), 0.45f, 0.55f);
		Seconds(0.55f);
		Assert.Equal(0f, Fill("roarButton"));
		button.Fire(0.03f);
		Frames(2);
		// A short fire reports its use once and then reads false.
		Assert.True(button.InUseSkill());
		Assert.False(button.InUseSkill());
	}

	[Fact]
	public void SmallEffects() {
		Start();
		Frames(10);
		// Ten frames turn the windmill 22 to 26 degrees and scroll the river texture below -0.1.
		Assert.InRange(Scene.Get("Windmill").transform.eulerAngles.y, 22f, 26f);
		Assert.True(Scene.Get("River").renderer.material.mainTextureOffset.y < -0.1f);
		Assert.Equal("Foreground", Get<ParticleSystem>(Scene.Get("Sparks").GetComponent<SetSortingLayer>(), "_particleSystem").renderer.sortingLayerName);
		Assert.Equal(3, Scene.Get("Sparks").renderer.sortingOrder);
	}

	[Fact]
	public void RiverToolParts() {
		Start();
		Assert.IsAssignableFrom<RiverTools.CurvePoint>(Scene.Get("RiverPoint").GetComponent<ICurvePoint>());
		Assert.IsAssignableFrom<RiverTools.RiverTool>(Scene.Get("River").GetComponent<IRiverTool>());
		Assert.True(typeof(IRiverTool).IsDefined(typeof(ExecuteInEditMode), false));
	}
}
