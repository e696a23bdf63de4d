/*
 * Holds an upper part's prefab, cockpit name, joint counts and ap value; the base receives an
 * empty preview prefab and description.
 */
using System;

[Serializable]
public class HighPartInfo : BasePartInfo
{
	public int utilityPartNum;		//몸체 상단 부품 개수

	public string prefabName;
    public string cockpitName;
	public int weaponJointNum = 2;      //무장 장착 가능 갯수
    	
	public float ap = 100f;
	
	/// <summary>
	/// The parameter order differs from the field order: weaponJointNum precedes utilityPartNum,
	/// and imageName sits between prefabName and cockpitName.
	/// </summary>
	public HighPartInfo(string name, int weight, int price, int weaponJointNum, int utilityPartNum, float ap, string prefabName, string imageName, string cockpitName)
        : base(name, weight, price, string.Empty, imageName, string.Empty)
    {
		this.weaponJointNum = weaponJointNum;
		this.utilityPartNum = utilityPartNum;
        this.prefabName = prefabName;
		this.ap = ap;
        this.cockpitName = cockpitName;
    }
}
