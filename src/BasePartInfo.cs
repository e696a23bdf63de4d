/*
 * Stores one game part's name, weight, price and display strings, all set together by its
 * constructor.
 */
using System;

/// <summary>
/// Represents a part that can exist in the game
/// </summary>
[Serializable]
public class BasePartInfo
{
    public string partName;

    public int weight = 100;
    public int price = 100;

    /// <summary>
    /// Omitted preview, image and description arguments become empty strings, and the passed weight
    /// and price replace the field defaults of 100.
    /// </summary>
    public BasePartInfo(string name, int weight, int price,  string previewPrefabName = "", string imageName = "", string desc = "")
    {
        this.partName = name;
        this.PreviewPrefabName = previewPrefabName;
        this.imageName = imageName;
        this.Description = desc;
        this.weight = weight;
        this.price = price;
    }

    public string PreviewPrefabName { get; private set; }
    public string imageName;
    public string Description { get; private set; }

}
