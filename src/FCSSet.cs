/*
 * Fills a table of fire-control parts keyed by integer id when constructed. The first three
 * entries read their descriptions from Localization.instance, so localization must be ready before
 * an FCSSet is built. Dictionary.Add throws if a key repeats.
 */
using System.Collections.Generic;

public class FCSSet
{
    public Dictionary<int, FCSPartInfo> dataSet = new Dictionary<int, FCSPartInfo>();

    public FCSSet()
    {
        // Arguments are name, weight, price, searchRange, aimingRange, hudSize, preview prefab,
        // image, description; here weight 80, price 200, searchRange 200f, aimingRange 100f,
        // hudSize 0.33f.
        dataSet.Add(1, new FCSPartInfo("ATL FCS I", 80, 200, 200f, 100f, 0.33f, "fcsI", "fcs1", Localization.instance.Get("FCS_ATL_1")));
        dataSet.Add(2, new FCSPartInfo("ATL FCS II", 100, 600, 200f, 120f, 0.33f, "fcsII", "fcs2", Localization.instance.Get("FCS_ATL_2")));
        dataSet.Add(3, new FCSPartInfo("ATL FCS III", 120, 1000, 220f, 150f, 0.33f, "fcsIII", "fcs3", Localization.instance.Get("FCS_ATL_3")));

        // Entries from 100 up have no preview prefab or description, share the image "strike_h"
        // and use hudSize 0.5f; several also share a name, so only the key tells them apart.
        dataSet.Add(100, new FCSPartInfo("enemy fcs I", 100, 100, 200f, 80f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(101, new FCSPartInfo("enemy fcs II", 100, 100, 200f, 50f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(102, new FCSPartInfo("enemy fcs I", 200, 100, 250f, 50f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(103, new FCSPartInfo("enemy fcs I", 200, 100, 250f, 150f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(200, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 35f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(201, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 50f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(202, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 80f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(203, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 100f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(204, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 130f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(205, new FCSPartInfo("enemy fcs I", 200, 100, 200f, 160f, 0.5f, string.Empty, "strike_h", string.Empty));
        dataSet.Add(1000, new FCSPartInfo("enemy fcs I", 200, 100, 250f, 40f, 0.5f, string.Empty, "strike_h", string.Empty));
    }
}
