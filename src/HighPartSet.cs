/*
 * Fills a table of upper chassis parts keyed by integer id when constructed. Keys leave gaps, e.g.
 * 1 then 10, so callers must look up by key rather than by position. Every entry passes 0 utility
 * parts. Dictionary.Add throws if a key repeats.
 */
using System.Collections.Generic;

public class HighPartSet
{
    public Dictionary<int, HighPartInfo> dataSet = new Dictionary<int, HighPartInfo>();

    public HighPartSet()
    {
        // Arguments are name, weight, price, weaponJointNum, utilityPartNum, ap, prefab, image,
        // cockpit; here weight 90, price 200, 2 joints, 0 utility parts, ap 100f, prefab
        // "strike_h", image "strike1_h".
        dataSet.Add(1, new HighPartInfo("Strike Chassis", 90, 200, 2, 0, 100f, "strike_h", "strike1_h", "cockpitStrike"));
        dataSet.Add(10, new HighPartInfo("Strike2 Chassis", 130, 600, 2, 0, 115f, "strike2_h", "strike2_h", "cockpitStrike2"));
        dataSet.Add(11, new HighPartInfo("Strike Custom Chassis", 150, 1000, 2, 0, 130f, "strike_custom_h", "strikecustom_h", "cockpitStrikeCustom"));
        dataSet.Add(12, new HighPartInfo("Spider Chassis", 230, 1400, 2, 0, 150f, "beetle_h", "spider_h", "cockpitSpider"));

        dataSet.Add(20, new HighPartInfo("Blitz Chassis", 150, 600, 2, 0, 130f, "blitz_h", "blitz_h", "cockpitBlitz"));
        dataSet.Add(21, new HighPartInfo("HX32 Chassis", 200, 1000, 2, 0, 180f, "hx32_h", "hx32_h", "cockpitHX32"));
        dataSet.Add(22, new HighPartInfo("HX35 Chassis", 250, 1600, 3, 0, 280f, "hx35_h", "hx35_h", "cockpitHX35"));

        dataSet.Add(30, new HighPartInfo("Impulse Chassis", 180, 800, 3, 0, 200f, "impulse_h", "impulse1_h", "cockpitImpulse"));
		dataSet.Add(31, new HighPartInfo("Challenger Chassis", 230, 1000, 4, 0, 250f, "challenger_h", "challenge_h", "cockpitChallenger"));
        dataSet.Add(32, new HighPartInfo("Impulse2 Chassis", 300, 2000, 4, 0, 350f, "impulse2_h", "impulse2_h", "cockpitImpulse2"));

        dataSet.Add(50, new HighPartInfo("Cheyenne Prototype Chassis", 200, 1400, 3, 0, 160f, "cash_robot1_h", "icon_cheyenne_proto_h", "cockpitCheyenne"));
        dataSet.Add(60, new HighPartInfo("Rhino Chassis", 300, 2400, 4, 0, 400f, "cash_robot2_h", "icon_rhino_h", "cockpitRhino"));

        // The entry under key 1000 has a single weapon joint and reuses the first chassis image
        // "strike1_h".
        dataSet.Add(1000, new HighPartInfo("enemy1_h", 200, 100, 1, 0, 100f, "enemy1_h", "strike1_h", "testCockpit"));
    }
}
