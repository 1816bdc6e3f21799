/*
 * Builds the skill bar from SkillController's owned skills. Passive skills are spawned at once.
 * Each active skill gets a button whose click spawns its effect instance and runs coroutines that
 * count down the duration, destroy the instance and then refill a cooldown icon. Spawned instances
 * are registered in SkillController.activeSkills by instance ID, and the kill coroutine looks them
 * up there. All timing uses Timer.WaitForRealSeconds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SkillBarManager : MonoBehaviour {

    public float skillBarWidth = 20f; // width of skillbar before adding buttons
    public float skillButtonWidth;
    public float skillButtonXPosition;
    public float skillButtonYPosition;
    public float skillButtonOffset;
    public GameObject skillButtonPrefab;
    public GameObject skillNameTextPrefab;

    private SkillController _skillController;

    private void Awake()
    {
        // The SkillController must exist under that exact name by the time Awake runs, or
        // GetComponent fails.
        _skillController = GameObject.Find("SkillController").GetComponent<SkillController>();
        Messenger.AddListener(GameEvents.LoadSkills, createSkillbar);
    }

	private void Update() {
	}

    /// <summary>
    /// Runs on the LoadSkills event and is also called directly by SkillController.loadSkills. Each
    /// active button is shifted left by skillButtonOffset for every earlier active skill, so the
    /// third one sits at skillButtonXPosition - 2 * skillButtonOffset.
    /// </summary>
    public void createSkillbar() {
        int numActiveSkills = 0;
        int numPassiveSkills = 0; 
        
        foreach (Skill skill in _skillController.ownedSkills.Values)
        {   
            if (!skill.passive) {
                GameObject skillButtonObj = GameObject.Instantiate(skillButtonPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                Button newSkillButton = skillButtonObj.GetComponent<Button>();
                newSkillButton.transform.SetParent(transform);
                skillButtonObj.transform.localPosition = new Vector3(skillButtonXPosition - skillButtonOffset * numActiveSkills, skillButtonYPosition, 0);
                newSkillButton.GetComponentInChildren<Text>().text = string.Empty;
                newSkillButton.transform.localScale = Vector3.one;

                GameObject skillIcon = GameObject.Instantiate(skill.icon, new Vector3(0, 0, 0), Quaternion.identity);
                skillIcon.transform.SetParent(newSkillButton.transform);
                skillIcon.transform.localPosition = new Vector3(0, 0, 0);
                skillIcon.transform.localScale = Vector3.one;

                // These locals are captured by the click delegate, so each button keeps its own
                // skill and level. The level defaults to 0 when no saved level exists.
                Skill copy = skill;
                int lvlCopy = 0;
                if (_skillController.skillLevels.ContainsKey(skill.ID)) {
                    lvlCopy = _skillController.skillLevels[skill.ID];
                }

                Text durationTextCopy = newSkillButton.GetComponentInChildren<Text>();
                Image skillIconImageCopy = skillIcon.GetComponent<Image>();
                // On click, the button is disabled for the skill's duration. The cooldown
                // countdown only begins after the duration delay, and the button is re-enabled
                // when the countdown ends. The skill name shows for 0.75 seconds.
                newSkillButton.onClick.AddListener(delegate () {
                    int skillInstanceID = spawnSkill(copy.effectInstance);

                    updateDurationText(skillIcon, durationTextCopy, copy.getDuration(lvlCopy));
                    updateSkillNameText(copy.name);
                    StartCoroutine(killSkill(skillInstanceID, copy.getDuration(lvlCopy)));
                    StartCoroutine(delayUpdateCooldownDisplay(copy.getDuration(lvlCopy), copy.getCooldown(lvlCopy), copy.getCooldown(lvlCopy), skillIconImageCopy, newSkillButton));
                    StartCoroutine(delayHideObject(skillNameTextPrefab, 0.75f));
                    newSkillButton.enabled = false;
                });
                numActiveSkills++;
            } else { // spawn passive skill
                spawnSkill(skill.effectInstance);
                numPassiveSkills++;
            }
        }
        // The bar widens by skillButtonWidth for each active button. With no active skills, the
        // whole bar is deactivated.
        RectTransform skillbarRect = GetComponent<RectTransform>();
        if (numActiveSkills > 0) {
            skillbarRect.sizeDelta = new Vector2(skillBarWidth + skillButtonWidth * numActiveSkills, skillbarRect.sizeDelta.y);
        } else {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The instance ID is both the key in activeSkills and the return value, which lets killSkill
    /// find the same object later.
    /// </summary>
    private int spawnSkill(GameObject effectInstance) {
        GameObject skillInstance = GameObject.Instantiate(effectInstance, new Vector3(0, 0, 0), Quaternion.identity);
        _skillController.activeSkills.Add(skillInstance.GetInstanceID(), skillInstance);
        return skillInstance.GetInstanceID();
    }

    /// <summary>
    /// Hides the icon while the effect runs, so the button's text shows the countdown instead. The
    /// icon is re-enabled after time seconds.
    /// </summary>
    public void updateDurationText(GameObject icon, Text durationText, float time) {
        icon.SetActive(false);
        durationText.text = string.Empty + time.ToString("0");
        StartCoroutine(updateTimeText(time, durationText));
        StartCoroutine(delayEnableDisplay(time, icon));
    }

    public void updateSkillNameText(string skillName) {
        skillNameTextPrefab.GetComponentInChildren<Text>().text = skillName;
        skillNameTextPrefab.SetActive(true);
    }

    /// <summary>
    /// Recurses every 0.1 real seconds, taking 0.1 off time and showing the value formatted as a
    /// whole number. Once time is 0 or less, the text is cleared.
    /// </summary>
    private IEnumerator updateTimeText(float time, Text text) {
        if (time <= 0) {
            text.text = string.Empty;
            yield return null;
        } else {
            yield return Timer.WaitForRealSeconds(0.1f);
            time -= 0.1f;
            text.text = string.Empty + time.ToString("0");
            yield return updateTimeText(time, text);
        }
    }

    /// <summary>
    /// Each second, the fill is set to 1 - time / cooldown. For a cooldown of 4 the fill goes 0,
    /// 0.25, 0.5, 0.75 and then 1, and at that point the button is enabled again.
    /// </summary>
    private IEnumerator updateCooldownDisplay(float time, float cooldown, Image cooldownIcon, Button skillButton) {
        if (time <= 0) {
            cooldownIcon.fillAmount = 1;
            skillButton.enabled = true;
            yield return null;
        } else {
            cooldownIcon.fillAmount = 1 - time / cooldown;
            yield return Timer.WaitForRealSeconds(1);
            time -= 1;
            cooldownIcon.fillAmount = 1 - time / cooldown;
            yield return updateCooldownDisplay(time, cooldown, cooldownIcon, skillButton);
        }
    }

    private IEnumerator delayUpdateCooldownDisplay(float delay, float time, float cooldown, Image cooldownIcon, Button skillButton) {
        yield return Timer.WaitForRealSeconds(delay);
        yield return updateCooldownDisplay(time, cooldown, cooldownIcon, skillButton);
    }

    private IEnumerator delayEnableDisplay(float delay, GameObject obj) {
        yield return Timer.WaitForRealSeconds(delay);
        obj.SetActive(true);
    }

    /// <summary>
    /// Waits duration real seconds, then invokes the callback.
    /// </summary>
    private IEnumerator killSkill(float duration, Callback callback) {
        yield return Timer.WaitForRealSeconds(duration);
        callback();
        yield return null;
    }

    /// <summary>
    /// Waits for the skill's duration, then removes the instance from activeSkills and destroys it.
    /// The key must still be present, or the lookup throws.
    /// </summary>
    private IEnumerator killSkill(int instanceID, float duration) {
        yield return Timer.WaitForRealSeconds(duration);
        GameObject skillInstance = _skillController.activeSkills[instanceID];
        _skillController.activeSkills.Remove(instanceID);
        GameObject.Destroy(skillInstance);
        skillInstance = null;
        yield return null;
    }

    /// <summary>
    /// Waits duration real seconds, destroys the given instance and then invokes the callback.
    /// </summary>
    private IEnumerator killSkill(GameObject skillInstance, float duration, Callback callback) {
        yield return Timer.WaitForRealSeconds(duration);
        GameObject.Destroy(skillInstance);
        skillInstance = null;
        callback();
        yield return null;
    }

    /// <summary>
    /// Deactivates the object after the delay. Here it is used to hide the skill-name popup.
    /// </summary>
    private IEnumerator delayHideObject(GameObject obj, float duration) {
        yield return Timer.WaitForRealSeconds(duration);
        obj.SetActive(false);
        yield return null;
    }
}
