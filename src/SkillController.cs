/*
 * Loads owned skills and their levels from the MadLevel profile as JSON and saves them back the
 * same way. Owned entries are resolved against the static SkillTemplate.skills array. After
 * loading, it calls AutoBuySkill, the skill bar and the upgrade manager in that order, each only
 * if its object is found by name. It also holds activeSkills, which SkillBarManager fills and
 * empties as effects spawn and end.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

public class SkillController : MonoBehaviour {

    /// <summary>
    /// These profile keys must match between loadSkills and saveSkills, or saved data will not be
    /// found again.
    /// </summary>
    private const string OWNED_SKILLS = "ownedSkills";
    private const string SKILL_LEVELS = "skillLevels00";

    public Skill[] skills;
    public Dictionary<int, Skill> ownedSkills = new Dictionary<int, Skill>();
    /// <summary>
    /// Keyed by GameObject.GetInstanceID of each spawned effect.
    /// </summary>
    public Dictionary<int, GameObject> activeSkills = new Dictionary<int, GameObject>(); // to track spawned skill instances

    public Dictionary<int, int> skillLevels = new Dictionary<int, int>();

    private List<int> _ownedSkillIDs;

    private void Start() {
        loadSkills();
    }

	private void Update () {
	}

    public void loadSkills() {
        // The inspector array becomes the template only if nothing has set SkillTemplate.skills
        // yet.
        if (SkillTemplate.skills == null) {
            SkillTemplate.skills = skills;
        }

        string ownedSkillsJSON = MadLevelManager.MadLevelProfile.GetProfileString(OWNED_SKILLS);
        string skillLevelsJSON = MadLevelManager.MadLevelProfile.GetProfileString(SKILL_LEVELS);

        OwnedSkillsList ownedSkillsList = JsonUtility.FromJson<OwnedSkillsList>(ownedSkillsJSON);
        SkillLevelsList skillLevelsList = JsonUtility.FromJson<SkillLevelsList>(skillLevelsJSON);
        
        // A missing, null or empty saved list leaves ownedSkills empty. Only templates whose ID
        // appears in the saved list are added.
        if (ownedSkillsList != null && ownedSkillsList.skills != null && ownedSkillsList.skills.Count != 0) {
            _ownedSkillIDs = ownedSkillsList.skills;
            foreach (Skill skill in SkillTemplate.skills) {
                if (_ownedSkillIDs.Contains(skill.ID)) {
                    // Dictionary.Add throws on a key that is already present, so ownedSkills and
                    // skillLevels must not already hold these IDs when loading.
                    ownedSkills.Add(skill.ID, skill);
                }
            }
        }

        if (skillLevelsList != null && skillLevelsList.skillLevels != null && skillLevelsList.skillLevels.Count != 0) {
            foreach (SkillLevel skillLevel in skillLevelsList.skillLevels) {
                skillLevels.Add(skillLevel.ID, skillLevel.level);
            }
        }

        // AutoBuySkill runs before the skill bar and upgrade buttons are built from ownedSkills.
        GameObject autoBuyObj = GameObject.Find("AutoBuySkill");
        if (autoBuyObj != null) {
            autoBuyObj.GetComponent<AutoBuySkill>().autoBuySkill();
        }

        GameObject skillbarObject = GameObject.Find("Skillbar");
        if (skillbarObject != null) {
            skillbarObject.GetComponent<SkillBarManager>().createSkillbar();
        }

        GameObject upgradeManager = GameObject.Find("UpgradeManager");
        if (upgradeManager != null) {
            upgradeManager.GetComponent<UpgradeManager>().createSkillButtons();
        }
    }

    /// <summary>
    /// Rebuilds the ID list from ownedSkills and turns each skillLevels pair into a SkillLevel,
    /// then writes both lists as JSON under the same keys that loadSkills reads.
    /// </summary>
    public void saveSkills() {
        _ownedSkillIDs = new List<int>();
        foreach (Skill skill in ownedSkills.Values) {
            _ownedSkillIDs.Add(skill.ID);
        }
        OwnedSkillsList ownedSkillsList = new OwnedSkillsList(_ownedSkillIDs);
        string ownedSkillsJSON = JsonUtility.ToJson(ownedSkillsList);
        MadLevelManager.MadLevelProfile.SetProfileString(OWNED_SKILLS, ownedSkillsJSON);

        List<SkillLevel> skillLevelIDs = new List<SkillLevel>();
        foreach (var skillLevel in skillLevels) {
            SkillLevel newSkillLevel = new SkillLevel();
            newSkillLevel.ID = skillLevel.Key;
            newSkillLevel.level = skillLevel.Value;
            skillLevelIDs.Add(newSkillLevel);
        }
        SkillLevelsList skillLevelsList = new SkillLevelsList(skillLevelIDs);
        string skillLevelsJSON = JsonUtility.ToJson(skillLevelsList);
        MadLevelManager.MadLevelProfile.SetProfileString(SKILL_LEVELS, skillLevelsJSON);
    }

    public void printOwnedSkills() {
        foreach (Skill skill in ownedSkills.Values) {
            Debug.Log(skill.name);
        }
    }

    /// <summary>
    /// Uses the same per-second fill as the skill bar (1 - time / cooldown), but calls the callback
    /// at the end instead of enabling a button.
    /// </summary>
    private IEnumerator updateCooldownDisplay(float time, float cooldown, Image cooldownIcon, Callback callback) {
        if (time <= 0) {
            cooldownIcon.fillAmount = 1;
            callback();
            yield return null;
        } else {
            cooldownIcon.fillAmount = 1 - time / cooldown;
            yield return Timer.WaitForRealSeconds(1);
            time -= 1;
            cooldownIcon.fillAmount = 1 - time / cooldown;
            yield return updateCooldownDisplay(time, cooldown, cooldownIcon, callback);
        }
    }

    private IEnumerator killSkill(float duration, Callback callback) {
        yield return Timer.WaitForRealSeconds(duration);
        callback();
        yield return null;
    }

    private IEnumerator killSkill(GameObject skillInstance, float duration, Callback callback) {
        // This waits in scaled time, unlike the real-seconds waits used elsewhere, so
        // Time.timeScale affects it.
        yield return new WaitForSeconds(duration);
        GameObject.Destroy(skillInstance);
        skillInstance = null;
        callback();
        yield return null;
    }
}
