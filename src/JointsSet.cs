/*
 * Maps the numbers 1 to 6 to joint names.
 */
using UnityEngine;
using System.Collections.Generic;

public class JointsSet
{
	public Dictionary<int, string> dataSet = new Dictionary<int, string>();
	public JointsSet()
	{
		dataSet.Add(1, "Fixedjoint01");
        dataSet.Add(2, "Fixedjoint02");
        dataSet.Add(3, "backjoint01");
        dataSet.Add(4, "backjoint02");
        dataSet.Add(5, "backjoint05");
        dataSet.Add(6, "backjoint06");
    }

    public string GetJointName(int num)
    {
        // Throws when num has no entry.
        return dataSet[num];
    }
	
}
