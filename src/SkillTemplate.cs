/*
 * Holds the shared skill template array, which SkillController or setSkills assigns.
 */
using UnityEngine;

public static class SkillTemplate {

    public static Skill[] skills;
    
    public static void setSkills(Skill[] skills) {
        SkillTemplate.skills = skills;
    }
}
