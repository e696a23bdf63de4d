/*
 * Player spawner subtype that adds nothing to BasePlayerSpawner.
 */
using UnityEngine;
using JsonFx.Json;

public class ControlPlayerSpawner : BasePlayerSpawner
{
}
