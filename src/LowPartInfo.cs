/*
 * Stores the stats of a lower-body part and passes its name, weight, price and image name to
 * BasePartInfo.
 */
using UnityEngine;

[System.Serializable]
public class LowPartInfo : BasePartInfo
{
    public float speed = 4;
    public float dex = 50;
    public float ap = 100;
    public float supportWeight = 500;
    public string prefabName;
    public bool isTurret;

    /// <summary>
    /// The constructor overwrites each field default above; the base class receives string.Empty
    /// for two of its arguments.
    /// </summary>
    public LowPartInfo(string name, int weight, int price, float speed, float dex, float supportWeight, float ap, bool isTurret, string prefabName, string imageName) : base(name, weight, price, string.Empty, imageName, string.Empty)
    {
        this.speed = speed;
        this.dex = dex;
        this.supportWeight = supportWeight;
        this.ap = ap;
        this.prefabName = prefabName;
        this.isTurret = isTurret;

    }

    void Awake()
    {

    }

    void Start()
    {

    }

    void Update()
    {

    }
}
