/*
 * Declares a spawner type that adds nothing to BasePlayerSpawner.
 */
using UnityEngine;

public class WingmanSpawner : BasePlayerSpawner {
}
