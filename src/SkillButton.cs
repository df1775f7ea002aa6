/*
 * Shows a skill cooldown on a UISprite fill. Fire sets the duration, and Update counts it down
 * each frame while shrinking the fill from 1 to 0.
 */
using UnityEngine;

public class SkillButton : MonoBehaviour {

	private float coolTime;
	private float coolTimeMax = 0.5f;
	private UISprite filledSprite;
	private bool isCooling;

	// Use this for initialization
	void Start () {
		filledSprite = GetComponent<UISprite>();
		coolTime = 0;
	}

	public bool InUseSkill(){
		// Start leaves coolTime at 0, so this returns false until a countdown has dropped below
		// zero. It resets coolTime without setting isCooling, so the fill does not redraw.
		if(coolTime < 0){
			coolTime = coolTimeMax;
			return true;
		}
		return false;
	}

	public void Fire(float newCoolTime){
		coolTimeMax = newCoolTime;
		coolTime = coolTimeMax;
		isCooling = true;
	}
	
	// Update is called once per frame
	void Update () {
		if(isCooling){
			if(coolTime > 0){
				coolTime -= Time.deltaTime;
				// This reduces to coolTime / coolTimeMax, the fraction remaining: a max of 2 with
				// 0.5 left gives 0.25.
				float percent = 1- ((coolTimeMax - coolTime) / coolTimeMax);
				filledSprite.fillAmount = percent;
			}else{
				// The last step can leave coolTime slightly negative, which lets InUseSkill
				// succeed.
				isCooling = false;
				filledSprite.fillAmount = 0;
			}
		}
	}
}
