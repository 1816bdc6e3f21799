/*
 * Defines serializable skill data and its per-level scaling. Skill holds the template fields and
 * derives the cost, cooldown and duration for a given level. OwnedSkillsList, SkillLevelsList and
 * SkillLevel wrap owned IDs and ID/level pairs so JsonUtility can store them as JSON objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class Skill {
    public int ID; // needs to match position in template list
    public string name = "blah";
    [TextArea(3,10)]
    public string description = string.Empty;

    public int maxLevel = 1;
    public float cooldown;
    public float duration;
    public int currencyCost;
    public GameObject icon;
    public GameObject effectInstance;
    public bool passive;
    public GameObject skillPreview; // GameObject that gets activated for preview

    /// <summary>
    /// Copies every field by assignment, so the GameObject fields end up pointing to the same
    /// objects as the source and are not cloned.
    /// </summary>
    public void CopyInfo(Skill skill) {
        this.ID = skill.ID;
        this.name = skill.name;
        this.description = skill.description;
        this.maxLevel = skill.maxLevel;
        this.cooldown = skill.cooldown;
        this.duration = skill.duration;
        this.currencyCost = skill.currencyCost;
        this.icon = skill.icon;
        this.effectInstance = skill.effectInstance;
        this.passive = skill.passive;
        this.skillPreview = skill.skillPreview;
    }

    /// <summary>
    /// Level 0 or below returns the base currencyCost. Any positive level ignores that base and
    /// charges level * 6, so level 3 costs 18.
    /// </summary>
    public int getCurrencyCost(int level) {
        int cost = currencyCost;
        if (level > 0) {
            cost = level * 6; // Scale price up on level
        }
        return cost;
    }

    /// <summary>
    /// level / 2 is integer division, so Nova, Reward Boost and Cash Drops lose 0.2 for every two
    /// levels: levels 2 and 3 both give cooldown - 0.2. Shield loses 0.2 for each level. Other IDs
    /// keep the base value, and nothing stops the result from dropping below zero.
    /// </summary>
    public float getCooldown(int level) {
        float cd = cooldown;
        switch (ID) {
            case 0: // Nova
                cd = cooldown - (level / 2) * 0.2f;
                break;
            case 1: // Shield
                cd = cooldown - level * 0.2f;
                break;
            case 2: // Time Stop
                break;
            case 3: // Reward Boost
                cd = cooldown - (level / 2) * 0.2f;
                break;
            case 4: // Passive: Starting Mana
                break;
            case 5: // Passive: Cash Drops
                cd = cooldown - (level / 2) * 0.2f;
                break;
        }
        return cd;
    }

    /// <summary>
    /// Nova, Shield and Reward Boost gain 0.25 seconds per level, so level 2 adds 0.5. Every other
    /// ID returns the base duration unchanged.
    /// </summary>
    public float getDuration(int level) {
        float dur = duration;
        switch (ID) {
            case 0: // Nova
                dur = duration + level * 0.25f;
                break;
            case 1: // Shield
                dur = duration + level * 0.25f;
                break;
            case 2: // Time Stop
                break;
            case 3: // Reward Boost
                dur = duration + level * 0.25f;
                break;
            case 4: // Passive: Starting Mana
                break;
            case 5: // Passive: Cash Drops
                break;
        }
        return dur;
    }
}

/// <summary>
/// JsonUtility cannot serialize a bare List at the top level, so these classes wrap the lists in an
/// object with a named field.
/// </summary>
[Serializable]
public class OwnedSkillsList {
    public List<int> skills;

    public OwnedSkillsList(List<int> skills) {
        this.skills = skills;
    }
}

[Serializable]
public class SkillLevelsList {
    public List<SkillLevel> skillLevels;

    public SkillLevelsList(List<SkillLevel> skillLevels) {
        this.skillLevels = skillLevels;
    }
}

[Serializable]
public class SkillLevel {
    public int ID;
    public int level;
}
