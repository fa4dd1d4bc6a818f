public enum AttackType {	
	MachineGun,
	Punch,
	Sword,
	Chain,
	EnergyBlast,
	Missile,
	Boomerang,
	Shotgun,
	RageWheel,
	Pistol,
	SwordDash,
	Damaged,
	Stomp,
	/// <summary>
	/// Any stands for no specific attack in combo checks.
	/// </summary>
	Any,
	ChainPull,
	ChainDash,
	EnergyBlastUp,
	EnergyBlastDown
}

public enum ComboType {
	ChainCombo,
	Sword,
	BlastEm,
	DoubleSlice,
	Rageing,
	Punches
}

public enum GunType {
	None,
	MachineGun,
	MissileLauncher
}

/// <summary>
/// Chooses which announcer prefab and anchor SpawnAnnouncer uses.
/// </summary>
public enum AnnouncerTyp {
	Time,
	Combo
}
