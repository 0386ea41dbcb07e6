//MainControl.cs
public enum pauseMenus {top, options, confirm, gameplay, audio}
/// <summary>
/// Members take implicit integer values from zero in declaration order, so inserting or reordering
/// members shifts the number behind every later one.
/// </summary>
public enum buttonFunctions {resume, options, end, gameplay, audio, sensitivity, shake, music, sound, yes, no}
public enum process{rooms, deadEnds, pillars, treasure, enemies}

//Player.cs
public enum States {normal, climbing, dead, stunned, god}
public enum Controls{keyboard, controller}
public enum Effects{normal, poison, slow, burned, webbed, shadowed}
/// <summary>
/// none comes first, so a default-initialized ControllerType field holds none.
/// </summary>
public enum ControllerType{none, xbox, ps4, nintendoSwitchGamecube, nintendoSwitchJoycon}

//WeaponControl.cs
public enum WeaponType{Sword, Hammer, Spear, Karambit}


//Boss.cs
public enum BossState{passive, insight, transition1, hunger, transition2, despair, dead}
public enum DespairActions{none, shockwave, spikes}
public enum HungerActions{none, follow}
