using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop: one button per template skill that buys it, or raises its level once it is owned.
/// </summary>
public class UpgradeManager : MonoBehaviour {

    public GameObject upgradeButtonPrefab;

    private SkillController _skillController;

    public void createSkillButtons() {
        _skillController = GameObject.Find("SkillController").GetComponent<SkillController>();

        foreach (Skill skill in SkillTemplate.skills) {
            GameObject buttonObj = Instantiate(upgradeButtonPrefab);
            buttonObj.transform.SetParent(transform);
            buttonObj.name = skill.name;
            Text label = buttonObj.GetComponentInChildren<Text>();
            label.text = getLabel(skill);

            buttonObj.GetComponent<Button>().onClick.AddListener(delegate () {
                if (!_skillController.ownedSkills.ContainsKey(skill.ID)) {
                    _skillController.ownedSkills.Add(skill.ID, skill);
                } else if (getLevel(skill) < skill.maxLevel) {
                    _skillController.skillLevels[skill.ID] = getLevel(skill) + 1;
                }
                // There is no currency, so nothing is charged.
                label.text = getLabel(skill);
                _skillController.saveSkills();
            });
        }
    }

    /// <summary>
    /// A skill with no saved level is at level 0, as on the skill bar.
    /// </summary>
    private int getLevel(Skill skill) {
        int level;
        _skillController.skillLevels.TryGetValue(skill.ID, out level);
        return level;
    }

    /// <summary>
    /// The name and the price of the next step: buying costs the level 0 price, each upgrade that of
    /// the level it reaches.
    /// </summary>
    private string getLabel(Skill skill) {
        int nextLevel = 0;
        if (_skillController.ownedSkills.ContainsKey(skill.ID)) {
            nextLevel = getLevel(skill) + 1;
        }
        return skill.name + " " + skill.getCurrencyCost(nextLevel);
    }
}
