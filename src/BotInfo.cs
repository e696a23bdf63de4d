/*
 * Holds one bot's settings as plain public fields, set by the constructor and marked serializable
 * so they can be saved or loaded together.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BotInfo
{
	public string botName;

	public int lowPartNum;

	public int highPartNum;

	public int powerPartNum;

	public int fcsPartNum;

	public float combatRangeRatio;

	public List<int> weaponNumSet;

	public List<int> utilNumSet;

	public int rewardGold;

	public int rewardExp;

	public int rewardScore;

	public AIWeaponController.AIShootAccurate accurate;

	public BotInfo(string name, int lowPartNum, int highPartNum, int powerPartNum, int fcsPartNum, float combatRangeRatio,int gold,int exp,int score,AIWeaponController.AIShootAccurate acc, List<int> weaponNumSet, List<int> utilNumSet = null)
	{
		this.botName = name;
		this.lowPartNum = lowPartNum;
		this.highPartNum = highPartNum;
		this.powerPartNum = powerPartNum;
		this.fcsPartNum = fcsPartNum;
		this.combatRangeRatio = combatRangeRatio;
		// Both lists are stored by reference, so later changes to the caller's lists show up here.
		this.weaponNumSet = weaponNumSet;
		// Stays null when the caller omits it, so readers must check for null.
		this.utilNumSet = utilNumSet;
		this.rewardGold = gold;
		this.rewardExp = exp;
		this.rewardScore = score;
		this.accurate = acc;
	}
}
