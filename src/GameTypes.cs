// The game's own types that the scripts use and no other file holds.

public enum PlayerState { Idle, Aiming, Climbing, Shooting, Dead, PlayerExit, Reviving }

public enum EnemyState { Idle, Apearing, Disapearing, Climbing, Shooting, TakeDamage, Dead }

public enum StaircaseSide { Left, Right }

public enum ControllerType { Enemy, Boss }

public enum WeaponType { Gun, Bat }

[System.Serializable]
public class EnemyWave
{
    public int numberOfEnemies;
    public int bossHealth;
}

public static class TournamentMode
{
    /// <summary>
    /// Values are tournament indexes: the selected tournament is compared with them.
    /// </summary>
    public enum Type { DoubleSidedTower = 10, StaircaseMadness = 11 }
}
