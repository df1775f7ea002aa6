using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The level's manager: the player's stats, the creature pools, the family of mates and the HUD.
/// </summary>
public class SimManager : MonoBehaviour {
	
	public static SimManager instance;
	
	public PlayerController curPlayer;
	public Transform curTarget = null;
	
	//the player's stats
	public int level = 1;
	public int experience = 0;
	public float health = 100f;
	public float energy = 100f;
	public float food = 100f;
	public float water = 100f;
	
	[SerializeField] private float maxStat = 100f;
	[SerializeField] private int experiencePerLevel = 300;
	[SerializeField] private int groupSize = 3;
	[SerializeField] private float energyDrainRate = 10f;
	[SerializeField] private float energyRefillRate = 5f;
	[SerializeField] private float foodDrainRate = 0.2f;
	[SerializeField] private float waterDrainRate = 0.2f;
	[SerializeField] private float cannonWaterDrainRate = 20f;
	[SerializeField] private float denRestRate = 10f;
	[SerializeField] private float drinkAmount = 25f;
	[SerializeField] private float mealAmount = 25f;
	[SerializeField] private float respawnDelay = 3f;
	[SerializeField] private float grassRadius = 20f;
	
	//creature pools: a creature is free while inactive
	[SerializeField] private List<GameObject> dinosaurPool;
	[SerializeField] private List<GameObject> barnAnimalPool;
	[SerializeField] private List<GameObject> underwaterAnimalPool;
	[SerializeField] private List<GameObject> snackFishPool;
	[SerializeField] private Transform[] fishTrack;
	[SerializeField] private HUDText[] damageTexts;
	
	public List<GameObject> family;
	private GameObject lastMate = null;
	
	[SerializeField] private Transform spawnPoint;
	
	//HUD
	[SerializeField] private UISlider healthBar;
	[SerializeField] private UISlider energyBar;
	[SerializeField] private UISlider foodBar;
	[SerializeField] private UISlider waterBar;
	[SerializeField] private UISlider targetBar;
	[SerializeField] private GameObject drinkButton;
	[SerializeField] private HUDText noticeText;
	[SerializeField] private SkillButton runButton;
	[SerializeField] private SkillButton swipeButton;
	[SerializeField] private SkillButton biteButton;
	[SerializeField] private SkillButton stealthButton;
	[SerializeField] private SkillButton roarButton;
	
	//music
	[SerializeField] private AudioSource musicSource;
	[SerializeField] private AudioClip levelClip;
	[SerializeField] private AudioClip battleClip;
	[SerializeField] private AudioClip caveClip;
	
	private bool isRunning = false;
	private bool isShootingCannon = false;
	private bool isInDen = false;
	private bool playerDead = false;
	
	void Awake() {
		instance = this;
	}
	
	void Start() {
		curPlayer.SetSize(level);
		curPlayer.SetAttackDamage(level);
	}
	
	void Update() {
		if(isRunning) {
			energy -= energyDrainRate * Time.deltaTime;
			if(energy <= 0f) {
				energy = 0f;
				curPlayer.OutOfEnergy();
			}
		}
		else {
			energy = Mathf.Min(maxStat, energy + energyRefillRate * Time.deltaTime);
		}
		food = Mathf.Max(0f, food - foodDrainRate * Time.deltaTime);
		water = Mathf.Max(0f, water - waterDrainRate * Time.deltaTime);
		if(isShootingCannon) {
			water -= cannonWaterDrainRate * Time.deltaTime;
			if(water <= 0f) {
				water = 0f;
				curPlayer.StopAttack3();
			}
		}
		if(isInDen) {
			health = Mathf.Min(maxStat, health + denRestRate * Time.deltaTime);
			energy = Mathf.Min(maxStat, energy + denRestRate * Time.deltaTime);
		}
		healthBar.sliderValue = health / maxStat;
		energyBar.sliderValue = energy / maxStat;
		foodBar.sliderValue = food / maxStat;
		waterBar.sliderValue = water / maxStat;
	}
	
	///Hands out up to count free creatures of a pool, activated and, when asked, scaled to the player's level.
	private List<GameObject> TakeFromPool(List<GameObject> pool, int count, bool scaleToLevel) {
		List<GameObject> taken = new List<GameObject>();
		foreach(GameObject creature in pool) {
			if(taken.Count < count && !creature.activeSelf) {
				creature.SetActive(true);
				if(scaleToLevel) {
					creature.GetComponent<EnemyAggressiveScript>().UpdateStatsForLevel(level);
				}
				taken.Add(creature);
			}
		}
		return taken;
	}
	
	public List<GameObject> GetDinosaurs() {
		return TakeFromPool(dinosaurPool, groupSize, true);
	}
	
	public List<GameObject> GetBarnAnimals() {
		return TakeFromPool(barnAnimalPool, groupSize, true);
	}
	
	public List<GameObject> GetUnderwaterAnimal() {
		return TakeFromPool(underwaterAnimalPool, groupSize, true);
	}
	
	public List<GameObject> GetSnackFish(int count) {
		return TakeFromPool(snackFishPool, count, false);
	}
	
	public void ReturnDinosaurs(List<GameObject> creatures) {
		foreach(GameObject creature in creatures) {
			ReturnDinosaur(creature);
		}
	}
	
	///Back to its pool: eating may have parented it to the mouth, turned off its collider and made it kinematic.
	public void ReturnDinosaur(GameObject creature) {
		creature.SetActive(false);
		creature.transform.parent = null;
		creature.collider.enabled = true;
		creature.rigidbody.isKinematic = false;
	}
	
	public void ReturnSnackFish(GameObject fish) {
		ReturnDinosaur(fish);
	}
	
	public Transform[] GetTrack() {
		return fishTrack;
	}
	
	public HUDText GetFreeDamageText() {
		foreach(HUDText damageText in damageTexts) {
			if(!damageText.GetComponent<UIFollowTarget>().enabled) {
				return damageText;
			}
		}
		return null;
	}
	
	public int GetPlayerLevel() {
		return level;
	}
	
	public void KilledEnemy(int exp, GameObject enemy, string enemyName) {
		experience += exp;
		while(experience >= level * experiencePerLevel) {
			level++;
			curPlayer.SetSize(level);
			curPlayer.SetAttackDamage(level);
			curPlayer.LeveledUp();
			curPlayer.PlayRoarAnimation();
			foreach(GameObject mate in family) {
				mate.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(level);
			}
			health = maxStat;
		}
	}
	
	public void PlayerHit(int dmgAmount) {
		health -= dmgAmount;
		if(health <= 0f) {
			PlayerKilled();
		}
	}
	
	public void PlayerKilled() {
		if(!playerDead) {
			playerDead = true;
			health = 0f;
			curPlayer.PlayerKilled();
			Invoke("Respawn", respawnDelay);
		}
	}
	
	void Respawn() {
		curPlayer.transform.position = spawnPoint.position;
		curPlayer.rigidbody.velocity = Vector3.zero;
		health = maxStat;
		energy = maxStat;
		food = maxStat;
		water = maxStat;
		playerDead = false;
		curPlayer.ResetState();
	}
	
	public bool HasEnergy() {
		return energy > 0f;
	}
	
	public bool HasWater() {
		return water > 0f;
	}
	
	public void Run(float coolTime) {
		isRunning = true;
		runButton.Fire(coolTime);
	}
	
	public void StopRunning() {
		isRunning = false;
	}
	
	public void Attack(float coolTime) {
		swipeButton.Fire(coolTime);
	}
	
	public void Attack2(float coolTime) {
		biteButton.Fire(coolTime);
	}
	
	public void Attack3(float coolTime) {
		stealthButton.Fire(coolTime);
	}
	
	public void MakeAllEnemiesReact(float coolTime) {
		roarButton.Fire(coolTime);
		foreach(GameObject creature in GameObject.FindGameObjectsWithTag("Enemy")) {
			creature.GetComponent<EnemyBehaviorController>().React();
		}
	}
	
	public void StartAttack3() {
		isShootingCannon = true;
	}
	
	public void StopAttack3() {
		isShootingCannon = false;
	}
	
	public void DrinkWater(float amount) {
		water = Mathf.Min(maxStat, water + drinkAmount * amount);
	}
	
	public void ShowDrinkButton(bool show) {
		NGUITools.SetActive(drinkButton, show);
	}
	
	public void EatTreat() {
		food = Mathf.Min(maxStat, food + mealAmount);
	}
	
	public void EatGrass() {
		EatTreat();
	}
	
	public void EatSnackAnimal(string animalName) {
		EatTreat();
	}
	
	public void EatEnemy(GameObject enemy) {
		EatTreat();
		ReturnDinosaur(enemy);
	}
	
	public void MakeFamilyEat(GameObject foodObject) {
		foreach(GameObject mate in family) {
			mate.GetComponent<SmoothLookAt>().target = foodObject.transform;
		}
	}
	
	public void SetFamilyInWater() {
		foreach(GameObject mate in family) {
			mate.GetComponent<MateAggressiveScript>().isInWater = true;
		}
	}
	
	public void SetFamilyOutOfWater() {
		foreach(GameObject mate in family) {
			mate.GetComponent<MateAggressiveScript>().isInWater = false;
		}
	}
	
	public void FoundMate(GameObject mate) {
		lastMate = mate;
		if(!family.Contains(mate)) {
			family.Add(mate);
			mate.GetComponent<MateAggressiveScript>().UpdateStatsForLevel(level);
			curPlayer.PlayFamilyRoar();
		}
	}
	
	public void LeftMate() {
		family.Remove(lastMate);
	}
	
	public void UpdateTargetEnemy(GameObject enemy, string enemyName, float healthPercentage) {
		NGUITools.SetActive(targetBar.gameObject, true);
		targetBar.sliderValue = healthPercentage;
		if(curTarget != enemy.transform) {
			curTarget = enemy.transform;
			// MateAggressiveScript reads the target in OnEnable, so the family is switched on again.
			foreach(GameObject mate in family) {
				MateAggressiveScript mateScript = mate.GetComponent<MateAggressiveScript>();
				mateScript.enabled = false;
				mateScript.enabled = true;
			}
		}
	}
	
	public void UpdateTargetFromEnemy(GameObject enemy, string enemyName, float healthPercentage) {
		if(curTarget && enemy.transform == curTarget) {
			targetBar.sliderValue = healthPercentage;
		}
	}
	
	public void LoseTarget() {
		curTarget = null;
		NGUITools.SetActive(targetBar.gameObject, false);
		foreach(GameObject mate in family) {
			mate.GetComponent<MateAggressiveScript>().enabled = false;
		}
	}
	
	public void StartBattleMusic() {
		musicSource.clip = battleClip;
		musicSource.Play();
	}
	
	public void EndBattleMusic() {
		musicSource.clip = levelClip;
		musicSource.Play();
	}
	
	public void EnteredCave() {
		musicSource.clip = caveClip;
		musicSource.Play();
	}
	
	public void ExitCave() {
		EndBattleMusic();
	}
	
	public void EnteredDen() {
		isInDen = true;
	}
	
	public void ExitDen() {
		isInDen = false;
	}
	
	public void CollectFossil(GameObject fossil) {
		PlayerPrefs.SetInt("Fossil" + fossil.GetComponent<CollectableFossil>().index, 1);
		fossil.SetActive(false);
		noticeText.Add("Fossil found", Color.white, 2f, false);
	}
	
	public bool IsBloodOn() {
		return PlayerPrefs.GetInt("BloodOn") == 1;
	}
	
	public void DefeatedBoss(string bossName) {
		PlayerPrefs.SetInt("Defeated" + bossName, 1);
		noticeText.Add(bossName + " defeated", Color.yellow, 2f, false);
	}
	
	public void PerfectPounce() {
		noticeText.Add("Perfect pounce", Color.yellow, 1f, false);
	}
	
	public void SneakAttack() {
		noticeText.Add("Sneak attack", Color.yellow, 1f, false);
	}
	
	public void InstaKill() {
		noticeText.Add("Instakill", Color.yellow, 1f, false);
	}
	
	public void InitialRepositionGrass(GameObject grass) {
		Vector3 playerPos = curPlayer.transform.position;
		grass.transform.position = new Vector3(playerPos.x + Random.Range(-grassRadius, grassRadius), playerPos.y, playerPos.z + Random.Range(-grassRadius, grassRadius));
	}
	
	public void RepositionGrass(GameObject grass, Renderer grassRenderer) {
		InitialRepositionGrass(grass);
	}
}
