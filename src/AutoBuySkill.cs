using UnityEngine;

/// <summary>
/// Gives the skill skillID to the player for free the first time the skills are loaded.
/// </summary>
public class AutoBuySkill : MonoBehaviour {

    public int skillID;

    public void autoBuySkill() {
        SkillController skillController = GameObject.Find("SkillController").GetComponent<SkillController>();
        if (!skillController.ownedSkills.ContainsKey(skillID)) {
            foreach (Skill skill in SkillTemplate.skills) {
                if (skill.ID == skillID) {
                    skillController.ownedSkills.Add(skill.ID, skill);
                }
            }
            skillController.saveSkills();
        }
    }
}
