/*
 * Spawner subtype that holds a player's name and part numbers for other code to read.
 */
using UnityEngine;

public class BasePlayerSpawner : BaseSpawner
{
    public int[] weaponPartNumSet;
    public int[] utilPartNumSet;
    public string playerName = "UNKNOWN";
    public int lowPartNum = 1;
    public int highPartNum = 1;
    public int powerPartNum = 1;
    public int fcsPartNum = 1;
}
