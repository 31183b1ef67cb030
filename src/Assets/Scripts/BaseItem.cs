using UnityEngine;

public enum EquipType
{
    Weapon,
    Armor,
    Consumable,
    Count
}

public enum SkillName
{
    Spotting,
    Smash,
    Lockpicking,
    Acrobatics,
    ArcaneLore,
    Healing,
    Count
}
