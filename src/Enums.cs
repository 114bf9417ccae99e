/// <summary>
/// Named game states, tower and weapon kinds, abilities, store items and platform options, as enums
/// with no behavior. No member has an explicit value, so each takes its position in the list,
/// counting from zero. Inserting or reordering members shifts the number of every later member
/// wherever those numbers are stored or compared.
/// </summary>
[System.Serializable]
public enum AbilityState
{
    Charging,
    Ready,
    Activated,
}

[System.Serializable]
public enum AndroidDistributionChannel
{
    GooglePlay,
    AmazonAppStore,
}

[System.Serializable]
public enum BoostState
{
    None,
    Minor,
    Major,
}

[System.Serializable]
public enum CommanderAbilityType
{
    None,
    BombDrop,
    EnergyBall,
    ResourceBonus,
    TimeFreeze,
    MiniFreeze,
}

[System.Serializable]
public enum DamageOverTimeEffectType
{
    /// <summary>
    /// None is not first, so a zero or default value of this type means FlameTower (0), not None
    /// (1).
    /// </summary>
    FlameTower,
    None,
}

[System.Serializable]
public enum DifficultyValues
{
    WaveOffset,
    WaveScaling,
    PlayerLife,
}

[System.Serializable]
public enum GameState
{
    InitialBuilding,
    Spawning,
    Ended,
}

[System.Serializable]
public enum GridPathType
{
    Major,
    Minor,
}

[System.Serializable]
public enum LevelState
{
    Unlocked,
    Selected,
    Locked,
}

[System.Serializable]
public enum MainMenuSection
{
    Title,
    Store,
    Levels,
    AbilitySelect,
    DifficultySelect,
    IAP,
    Objectives,
}

[System.Serializable]
public enum OtherStoreItemId
{
    MinorLifeBoost,
    MajorLifeBoost,
    TimeFreeze,
    EnergyBallAbility,
    MiniFreezeAbility,
    ResourceBonusAbility,
}

[System.Serializable]
public enum PurchasingSupported
{
    True,
    False,
    Pending,
    UnableToSave,
}

[System.Serializable]
public enum ResolutionState
{
    Height480,
    Height640,
    Height1280,
    /// <summary>
    /// Height320 comes last with value 3, so the numbers do not follow height order: Height320 (3)
    /// compares above Height1280 (2).
    /// </summary>
    Height320,
}

[System.Serializable]
public enum SlowEffectType
{
    /// <summary>
    /// A default value of this type is DisruptionTower (0); None is 4.
    /// </summary>
    DisruptionTower,
    HoldingTower,
    RocketStun,
    TimeFreeze,
    None,
}

[System.Serializable]
public enum SpawnPathingMode
{
    FixedPath,
    DynamicPath,
}

[System.Serializable]
public enum TowerAttackAltitude
{
    Ground,
    Air,
    Both,
}

[System.Serializable]
public enum TowerAttackType
{
    ArcLightning,
    Bullet,
    FlameThrower,
    HoldingBeam,
    Mortar,
    PulseLaser,
    ReapingBolt,
    Rocket,
    Shockwave,
    ChaoticReapingBolt,
}

[System.Serializable]
public enum TowerCategory
{
    Artillery,
    Guns,
    Utility,
}

[System.Serializable]
public enum TowerTargetingType
{
    Targeted,
    RadiusEffect,
    Resource,
}

[System.Serializable]
public enum TowerType
{
    /// <summary>
    /// A default value of this type is Comm (0); None is 10.
    /// </summary>
    Comm,
    Disruption,
    Flame,
    Gun,
    Holding,
    Mortar,
    Reaping,
    Rocket,
    Skywatch,
    DisruptionLightning,
    None,
}

[System.Serializable]
public enum WeaponType
{
    /// <summary>
    /// A default value of this type is Beam (0); None is 6.
    /// </summary>
    Beam,
    Missile,
    Projectile,
    Shockwave,
    LineEffect,
    InstantDamage,
    None,
}
