/*
 * Builds a fixed lookup table of BotInfo records keyed by integer id, filled once in the BotSet
 * constructor and exposed through the public dataSet dictionary. The constructor first creates
 * small List<int> values and then adds entries in groups whose keys mostly share a leading prefix
 * (31–36, 41–46 and so on up to 231–238), followed by 1010–1013, 1030–1036, 2000, 301 and 1000.
 * Each entry is built from a name, eight numeric arguments, an AIShootAccurate value, one list and
 * an optional second list. Several entries in a group are handed the same list object rather than
 * one list each. Apart from the dictionary itself the class keeps no state, so each new BotSet
 * builds its own complete table and its own list objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class BotSet
{
    /// <summary>
    /// Maps an id to its BotInfo. The field is public and writable, so any code holding a BotSet
    /// can add, replace or remove entries after construction. Reading with dataSet[id] throws
    /// KeyNotFoundException for an id that was never added; TryGetValue or ContainsKey avoid that.
    /// Dictionary enumeration order is not guaranteed to follow the order of the Add calls, and
    /// that order is not numeric anyway (2000, 301 and 1000 are added after 1036), so code that
    /// needs ids in sequence has to sort the keys itself.
    /// </summary>
    public Dictionary<int, BotInfo> dataSet = new Dictionary<int, BotInfo>();

    /// <summary>
    /// Fills dataSet with one Add per entry. Dictionary.Add throws ArgumentException when a key is
    /// already present, so every id below must be distinct; the current ids are, and a failed Add
    /// would abort construction with no BotSet returned. A new entry has to use an id that does not
    /// appear anywhere in this constructor, not just in its own group: for example 144, 188 and 214
    /// are unused gaps, while 301 and 1000 are added far from their numeric neighbours and are easy
    /// to miss.
    /// </summary>
    public BotSet()
    {

        List<int> mask11 = new List<int>();
        mask11.Add(1);
        List<int> mask12 = new List<int>();
        mask12.Add(1);
        mask12.Add(1);
        List<int> mask13 = new List<int>();
        mask13.Add(6);
        List<int> mask14 = new List<int>();
        mask14.Add(5);
        // mask15 is the list handed to entries 11, 12 and 23. Its single value 1001 is far above
        // every other value placed in these lists, which otherwise lie between 1 and 11.
        List<int> mask15 = new List<int>();
        mask15.Add(1001);

        // Entries 11 and 12 pass identical arguments, list object included, so the two ids give
        // equal BotInfo data; entry 23 further down repeats the same arguments a third time.
        dataSet.Add(11, new BotInfo("Strike", 1, 1000, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15, null));
        dataSet.Add(12, new BotInfo("Strike", 1, 1000, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15, null));

        // mask16 holds the same single value 1001 as mask15 but is a separate list object, and is
        // shared only by entries 21 and 22.
        List<int> mask16 = new List<int>();
        mask16.Add(1001);

        // Entries 21 and 22 differ from each other only in the fifth argument, 102 against 103.
        // Apart from that argument, the name and the list object, they match entry 11.
        dataSet.Add(21, new BotInfo("walker", 1, 1000, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16, null));
        dataSet.Add(22, new BotInfo("walker", 1, 1000, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16, null));

        dataSet.Add(23, new BotInfo("Strike", 1, 1000, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15, null));


        // mask31 is shared by entries 31, 32 and 35, mask32 by entries 33 and 36, and mask33 goes
        // only to entry 34.
        List<int> mask31 = new List<int>();
        mask31.Add(1);

        List<int> mask32 = new List<int>();
        mask32.Add(2);

        List<int> mask33 = new List<int>();
        mask33.Add(3);

        // The six entries form two triples reusing the names walker1, walker2 and walker3. Entries
        // 31–33 pass 1 and 1000 as the second and third arguments, while 34–36 pass 20 and 20; the
        // lists are also arranged differently, entry 34 taking mask33 where entry 31 takes mask31.
        dataSet.Add(31, new BotInfo("walker1", 1, 1000, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask31, null));
        dataSet.Add(32, new BotInfo("walker2", 1, 1000, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask31, null));
        dataSet.Add(33, new BotInfo("walker3", 1, 1000, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask32, null));
        dataSet.Add(34, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask33, null));
        dataSet.Add(35, new BotInfo("walker2", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask31, null));
        dataSet.Add(36, new BotInfo("walker3", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask32, null));

        // mask41 is shared by entries 41 and 42; mask42 goes only to entry 43.
        List<int> mask41 = new List<int>();
        mask41.Add(1);

        List<int> mask42 = new List<int>();
        mask42.Add(2);

        // All three entries pass 20 and 1000 as the second and third arguments. The fifth argument
        // is 102 for entry 41 and 103 for entries 42 and 43.
        dataSet.Add(41, new BotInfo("patrol1", 20, 1000, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask41, null));
        dataSet.Add(42, new BotInfo("patrol2", 20, 1000, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask41, null));
        dataSet.Add(43, new BotInfo("patrol3", 20, 1000, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask42, null));

        // mask44 (two values of 3) is shared by entries 44 and 45 and mask45 (two values of 5)
        // goes to entry 46. mask46 is passed as the final argument to all three, which makes these
        // the first entries in the table whose last argument is a list rather than null.
        List<int> mask44 = new List<int>();
        mask44.Add(3);
        mask44.Add(3);

        List<int> mask45 = new List<int>();
        mask45.Add(5);
        mask45.Add(5);

        List<int> mask46 = new List<int>();
        mask46.Add(1);

        // Entries 44–46 are the first whose fourth argument is 2 instead of 1, and they pass 31
        // for both the second and third arguments. The fifth argument is 1000 for entries 44 and
        // 45 and 103 for entry 46.
        dataSet.Add(44, new BotInfo("elite1", 31, 31, 2, 1000, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask44, mask46));
        dataSet.Add(45, new BotInfo("elite2", 31, 31, 2, 1000, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask44, mask46));
        dataSet.Add(46, new BotInfo("elite3", 31, 31, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask45, mask46));


        // mask51 and mask52 hold the same contents, 1 and 1, but are distinct objects. Entries
        // 51–53 take mask51 and 54–56 take mask52, so apart from which list object they receive,
        // entries 51 and 54, 52 and 55, and 53 and 56 pass identical arguments.
        List<int> mask51 = new List<int>();
        mask51.Add(1);
        mask51.Add(1);

        List<int> mask52 = new List<int>();
        mask52.Add(1);
        mask52.Add(1);

        dataSet.Add(51, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask51, null));
        dataSet.Add(52, new BotInfo("walker2", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask51, null));
        dataSet.Add(53, new BotInfo("walker3", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask51, null));
        dataSet.Add(54, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask52, null));
        dataSet.Add(55, new BotInfo("walker2", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask52, null));
        dataSet.Add(56, new BotInfo("walker3", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask52, null));

        // The list names do not follow the entry ids here: mask66 goes to entry 61, mask62 is
        // shared by entries 62, 63 and 65, mask61 goes to entry 64 and mask64 to entry 66.
        List<int> mask61 = new List<int>();
        mask61.Add(1);
        mask61.Add(3);

        List<int> mask62 = new List<int>();
        mask62.Add(1);
        mask62.Add(2);

        List<int> mask64 = new List<int>();
        mask64.Add(7);

        List<int> mask66 = new List<int>();
        mask66.Add(1);
        mask66.Add(1);

        // The fifth argument is 102 for entries 61 and 64 and 100 for the other four; every other
        // argument except the name and the list matches across the group.
        dataSet.Add(61, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask66, null));
        dataSet.Add(62, new BotInfo("walker2", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask62, null));
        dataSet.Add(63, new BotInfo("walker3", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask62, null));
        dataSet.Add(64, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask61, null));
        dataSet.Add(65, new BotInfo("walker2", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask62, null));
        dataSet.Add(66, new BotInfo("walker3", 20, 20, 1, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask64, null));

        // mask71 is shared by entries 71 and 72 and mask72 goes to entry 73. mask74, with four
        // values, goes to entry 74 together with mask75 as its final argument, and mask73 is
        // shared by entries 75 and 76.
        List<int> mask71 = new List<int>();
        mask71.Add(1);
        mask71.Add(1);

        List<int> mask72 = new List<int>();
        mask72.Add(1);
        mask72.Add(2);

        List<int> mask74 = new List<int>();
        mask74.Add(6);
        mask74.Add(6);
        mask74.Add(4);
        mask74.Add(4);

        List<int> mask73 = new List<int>();
        mask73.Add(4);
        mask73.Add(4);

        List<int> mask75 = new List<int>();
        mask75.Add(1);

        dataSet.Add(71, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask71, null));
        dataSet.Add(72, new BotInfo("walker2", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask71, null));
        dataSet.Add(73, new BotInfo("walker3", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask72, null));
        // Entry 74 is the first with a fourth argument of 3 and the only one anywhere in the table
        // whose fifth argument is 1. Entries 75 and 76 pass 31 and 21, the first entries whose
        // second argument is larger than their third.
        dataSet.Add(74, new BotInfo("walker1", 31, 31, 3, 1, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask74, mask75));
        dataSet.Add(75, new BotInfo("walker2", 31, 21, 2, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask73, null));
        dataSet.Add(76, new BotInfo("walker3", 31, 21, 2, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask73, null));

        // mask81 (2, 2) is shared by entries 81–83 and mask82 (1, 1) by entries 84–86.
        List<int> mask81 = new List<int>();
        mask81.Add(2);
        mask81.Add(2);

        List<int> mask82 = new List<int>();
        mask82.Add(1);
        mask82.Add(1);

        // This group passes 10 and 5 as the seventh and eighth arguments instead of the 20 and 10
        // used so far. Entries 84–86 also change the sixth argument from 0.8f to 0.7f and the
        // fifth from 103 to 102, the only entries in the table with 0.7f.
        dataSet.Add(81, new BotInfo("walker1", 20, 20, 1, 103, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask81, null));
        dataSet.Add(82, new BotInfo("walker2", 20, 20, 1, 103, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask81, null));
        dataSet.Add(83, new BotInfo("walker3", 20, 20, 1, 103, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask81, null));
        dataSet.Add(84, new BotInfo("walker1", 20, 20, 1, 102, 0.7f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask82, null));
        dataSet.Add(85, new BotInfo("walker2", 20, 20, 1, 102, 0.7f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask82, null));
        dataSet.Add(86, new BotInfo("walker3", 20, 20, 1, 102, 0.7f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask82, null));

        // mask91 (1, 1) is shared by entries 91 and 94; mask92 (2, 2) is shared by the other five
        // entries of the group.
        List<int> mask92 = new List<int>();
        mask92.Add(2);
        mask92.Add(2);

        List<int> mask91 = new List<int>();
        mask91.Add(1);
        mask91.Add(1);

        // All seven entries pass 203 as the fifth argument, the first 2xx value in the table.
        // Because the numbers are the same throughout, entries 91 and 94 are identical, entries 92
        // and 95 are identical, and entries 93, 96 and 97 are identical, list object included;
        // this group is seven entries long rather than six.
        dataSet.Add(91, new BotInfo("walker1", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask91, null));
        dataSet.Add(92, new BotInfo("walker2", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask92, null));
        dataSet.Add(93, new BotInfo("walker3", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask92, null));
        dataSet.Add(94, new BotInfo("walker1", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask91, null));
        dataSet.Add(95, new BotInfo("walker2", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask92, null));
        dataSet.Add(96, new BotInfo("walker3", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask92, null));
        dataSet.Add(97, new BotInfo("walker3", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask92, null));


        // mask101 (4, 4) is shared by entries 101, 102, 105 and 106; mask104 goes to entry 103,
        // mask102 to entry 104 and mask103 to entry 107.
        List<int> mask101 = new List<int>();
        mask101.Add(4);
        mask101.Add(4);

        List<int> mask103 = new List<int>();
        mask103.Add(3);
        mask103.Add(3);

        List<int> mask102 = new List<int>();
        mask102.Add(1);
        mask102.Add(1);

        List<int> mask104 = new List<int>();
        mask104.Add(6);

        // Entry 103 is the only one here with a fourth argument of 1 instead of 2. Entries 104 and
        // 107 pass 30 and 30 as the second and third arguments and 200 as the fifth, where the
        // others pass 20, 20 and 203.
        dataSet.Add(101, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask101, null));
        dataSet.Add(102, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask101, null));
        dataSet.Add(103, new BotInfo("walker3", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask104, null));
        dataSet.Add(104, new BotInfo("walker4", 30, 30, 2, 200, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask102, null));
        dataSet.Add(105, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask101, null));
        dataSet.Add(106, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask101, null));
        dataSet.Add(107, new BotInfo("walker3", 30, 30, 2, 200, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask103, null));


        // mask11_1 (3, 3) goes to entry 111, mask11_2 (1, 4) is shared by entries 112–116, and
        // mask11_4 (6, 6) goes to entry 117.
        List<int> mask11_2 = new List<int>();
        mask11_2.Add(1);
        mask11_2.Add(4);

        List<int> mask11_1 = new List<int>();
        mask11_1.Add(3);
        mask11_1.Add(3);

        List<int> mask11_3 = new List<int>();
        mask11_3.Add(1);
        mask11_3.Add(1);

        List<int> mask11_4 = new List<int>();
        mask11_4.Add(6);
        mask11_4.Add(6);

        // Entries 111–114 pass 10 and 5 as the seventh and eighth arguments, while 115–117 go back
        // to 20 and 10 with a fifth argument of 103. The second and third arguments are 10 and 10
        // for entry 111, 10 and 20 for entries 112–114, and 11 and 11 for entry 117.
        dataSet.Add(111, new BotInfo("walker1", 10, 10, 2, 200, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask11_1, null));
        dataSet.Add(112, new BotInfo("walker2", 10, 20, 2, 202, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask11_2, null));
        dataSet.Add(113, new BotInfo("walker3", 10, 20, 2, 202, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask11_2, null));
        dataSet.Add(114, new BotInfo("walker1", 10, 20, 2, 202, 0.8f, 10, 5, 0, AIWeaponController.AIShootAccurate.LOW, mask11_2, null));
        dataSet.Add(115, new BotInfo("walker2", 10, 10, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask11_2, null));
        dataSet.Add(116, new BotInfo("walker3", 10, 10, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask11_2, null));
        dataSet.Add(117, new BotInfo("walker3", 11, 11, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask11_4, null));


        // mask12_1 (4, 4) is shared by entries 121 and 122, mask12_4 (7, 7) by entries 123 and
        // 124, mask12_2 (3, 3) goes to entry 125, and mask12_3 (6, 6) is shared by entries 126 and
        // 127.
        List<int> mask12_1 = new List<int>();
        mask12_1.Add(4);
        mask12_1.Add(4);

        List<int> mask12_2 = new List<int>();
        mask12_2.Add(3);
        mask12_2.Add(3);

        List<int> mask12_4 = new List<int>();
        mask12_4.Add(7);
        mask12_4.Add(7);

        List<int> mask12_3 = new List<int>();
        mask12_3.Add(6);
        mask12_3.Add(6);

        // Entry 125 passes 12 and 30 as the second and third arguments and 201 as the fifth.
        // Entries 126 and 127 both use 205 and are identical to each other, list object included.
        dataSet.Add(121, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_1, null));
        dataSet.Add(122, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_1, null));
        dataSet.Add(123, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_4, null));
        dataSet.Add(124, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_4, null));
        dataSet.Add(125, new BotInfo("walker2", 12, 30, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_2, null));
        dataSet.Add(126, new BotInfo("walker3", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_3, null));
        dataSet.Add(127, new BotInfo("walker3", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask12_3, null));


        // mask13_1 is shared by entries 131 and 132, mask13_3 (6, 4) by entries 133, 134 and 137,
        // and mask13_2 by entries 135 and 136. mask13_5 and mask13_4 each hold a single 1 as
        // separate objects and are passed together only to entry 139.
        List<int> mask13_1 = new List<int>();
        mask13_1.Add(4);
        mask13_1.Add(4);

        List<int> mask13_2 = new List<int>();
        mask13_2.Add(3);
        mask13_2.Add(3);

        List<int> mask13_3 = new List<int>();
        mask13_3.Add(6);
        mask13_3.Add(4);

        List<int> mask13_5 = new List<int>();
        mask13_5.Add(1);

        List<int> mask13_4 = new List<int>();
        mask13_4.Add(1);

        // The fifth argument is 205 for entries 131–134 and 137 and 201 for entries 135 and 136.
        // No entry 138 is added; entry 139 passes 1000 as its third argument and a list as its
        // last one.
        dataSet.Add(131, new BotInfo("walker1", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_1, null));
        dataSet.Add(132, new BotInfo("walker2", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_1, null));
        dataSet.Add(133, new BotInfo("walker3", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_3, null));
        dataSet.Add(134, new BotInfo("walker1", 20, 20, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_3, null));
        dataSet.Add(135, new BotInfo("walker2", 21, 21, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_2, null));
        dataSet.Add(136, new BotInfo("walker3", 21, 21, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_2, null));
        dataSet.Add(137, new BotInfo("walker3", 21, 21, 2, 205, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_3, null));
        dataSet.Add(139, new BotInfo("walker3_team", 20, 1000, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask13_5, mask13_4));

        // mask14_1 (2, 2) is shared by all six entries of this group. mask14_7 is passed as the
        // final argument only to entries 145–147.
        List<int> mask14_1 = new List<int>();
        mask14_1.Add(2);
        mask14_1.Add(2);

        List<int> mask14_2 = new List<int>();
        mask14_2.Add(3);
        mask14_2.Add(3);

        List<int> mask14_3 = new List<int>();
        mask14_3.Add(7);
        mask14_3.Add(7);

        List<int> mask14_4 = new List<int>();
        mask14_4.Add(6);
        mask14_4.Add(6);

        List<int> mask14_5 = new List<int>();
        mask14_5.Add(1);
        mask14_5.Add(1);

        List<int> mask14_7 = new List<int>();
        mask14_7.Add(1);

        // Entries 141–143 use names ending in _k and pass null as the last argument. Entries
        // 145–147 repeat the same numbers but add mask14_7 as the final list, and entries 146 and
        // 147 are identical to each other. No entry 144 is added.
        dataSet.Add(141, new BotInfo("walker1_k", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, null));
        dataSet.Add(142, new BotInfo("walker2_k", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, null));
        dataSet.Add(143, new BotInfo("walker3_k", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, null));
        dataSet.Add(145, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, mask14_7));
        dataSet.Add(146, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, mask14_7));
        dataSet.Add(147, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask14_1, mask14_7));


        // mask15_1 (3, 3) goes to entry 151, mask15_2 (5, 1) to entries 152 and 156, mask15_5 (1,
        // 1) to entries 153 and 158, mask15_4 (6, 6) to entries 154 and 155, mask15_3 (7, 8) to
        // entry 157, and mask15_6 to entry 159.
        List<int> mask15_2 = new List<int>();
        mask15_2.Add(5);
        mask15_2.Add(1);

        List<int> mask15_1 = new List<int>();
        mask15_1.Add(3);
        mask15_1.Add(3);

        List<int> mask15_3 = new List<int>();
        mask15_3.Add(7);
        mask15_3.Add(8);

        List<int> mask15_4 = new List<int>();
        mask15_4.Add(6);
        mask15_4.Add(6);

        List<int> mask15_5 = new List<int>();
        mask15_5.Add(1);
        mask15_5.Add(1);

        List<int> mask15_6 = new List<int>();
        mask15_6.Add(4);

        // This group has nine entries, 151–159. Entries 158 and 159 use team_mech names and a
        // fifth argument of 204; entry 158 passes 10 and 10 as the second and third arguments,
        // while 155–157 pass 21 and 21.
        dataSet.Add(151, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_1, null));
        dataSet.Add(152, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_2, null));
        dataSet.Add(153, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_5, null));
        dataSet.Add(154, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_4, null));
        dataSet.Add(155, new BotInfo("walker2", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_4, null));
        dataSet.Add(156, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_2, null));
        dataSet.Add(157, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_3, null));
        dataSet.Add(158, new BotInfo("team_mech", 10, 10, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_5, null));
        dataSet.Add(159, new BotInfo("team_mech2", 20, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask15_6, null));

        // mask16_4 (1, 1) goes to entry 161, mask16_6 with a single 5 is shared by entries 162,
        // 163, 165, 166 and 167, and mask16_3 (6, 6) goes to entry 164.
        List<int> mask16_6 = new List<int>();
        mask16_6.Add(5);

        List<int> mask16_2 = new List<int>();
        mask16_2.Add(3);
        mask16_2.Add(3);

        List<int> mask16_5 = new List<int>();
        mask16_5.Add(7);
        mask16_5.Add(8);

        List<int> mask16_3 = new List<int>();
        mask16_3.Add(6);
        mask16_3.Add(6);

        List<int> mask16_4 = new List<int>();
        mask16_4.Add(1);
        mask16_4.Add(1);

        List<int> mask16_1 = new List<int>();
        mask16_1.Add(1);

        // All entries pass 1 as the fourth argument. The fifth argument is 102 for entries 161 and
        // 164 and 103 for the rest, which makes entries 163, 166 and 167 identical, as are 162 and
        // 165.
        dataSet.Add(161, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_4, null));
        dataSet.Add(162, new BotInfo("walker2", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_6, null));
        dataSet.Add(163, new BotInfo("walker3", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_6, null));
        dataSet.Add(164, new BotInfo("walker1", 20, 20, 1, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_3, null));
        dataSet.Add(165, new BotInfo("walker2", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_6, null));
        dataSet.Add(166, new BotInfo("walker3", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_6, null));
        dataSet.Add(167, new BotInfo("walker3", 20, 20, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask16_6, null));


        // mask17_2 (3, 3) is shared by entries 171 and 172, mask17_6 (1, 1) goes to entry 173,
        // mask17_5 (6, 6) to entry 174, and mask17_3 (2, 2) is shared by entries 175–177.
        List<int> mask17_1 = new List<int>();
        mask17_1.Add(5);

        List<int> mask17_2 = new List<int>();
        mask17_2.Add(3);
        mask17_2.Add(3);

        List<int> mask17_3 = new List<int>();
        mask17_3.Add(2);
        mask17_3.Add(2);

        List<int> mask17_5 = new List<int>();
        mask17_5.Add(6);
        mask17_5.Add(6);

        List<int> mask17_6 = new List<int>();
        mask17_6.Add(1);
        mask17_6.Add(1);

        List<int> mask17_4 = new List<int>();
        mask17_4.Add(1);

        // The fifth argument is 201 for entries 171–173, 204 for entry 174 and 203 for entries
        // 175–177. The last three also pass 21 and 21, which makes entries 176 and 177 identical.
        dataSet.Add(171, new BotInfo("walker1", 20, 20, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_2, null));
        dataSet.Add(172, new BotInfo("walker2", 20, 20, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_2, null));
        dataSet.Add(173, new BotInfo("walker3", 20, 20, 2, 201, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_6, null));
        dataSet.Add(174, new BotInfo("walker1", 20, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_5, null));
        dataSet.Add(175, new BotInfo("walker2", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_3, null));
        dataSet.Add(176, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_3, null));
        dataSet.Add(177, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask17_3, null));


        // mask18_6 (1, 1) is shared by entries 181–187; mask18_1 with a single 4 goes only to
        // entry 189.
        List<int> mask18_1 = new List<int>();
        mask18_1.Add(4);

        List<int> mask18_2 = new List<int>();
        mask18_2.Add(3);
        mask18_2.Add(3);

        List<int> mask18_3 = new List<int>();
        mask18_3.Add(2);
        mask18_3.Add(2);

        List<int> mask18_4 = new List<int>();
        mask18_4.Add(6);
        mask18_4.Add(6);

        List<int> mask18_6 = new List<int>();
        mask18_6.Add(1);
        mask18_6.Add(1);

        List<int> mask18_5 = new List<int>();
        mask18_5.Add(1);

        // Entries 181–187 pass the same numbers and the same list object and differ only in their
        // names, so entries 185–187 are identical and so are 181 and 184. Entry 189 passes 20 and
        // 1000 as the second and third arguments and 103 as the fifth.
        dataSet.Add(181, new BotInfo("walker1", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(182, new BotInfo("walker2", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(183, new BotInfo("walker3", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(184, new BotInfo("walker1", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(185, new BotInfo("walker_last", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(186, new BotInfo("walker_last", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(187, new BotInfo("walker_last", 20, 20, 1, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_6, null));
        dataSet.Add(189, new BotInfo("team_mech", 20, 1000, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask18_1, null));


        // mask19_5 (3, 3) is shared by entries 191–193, 195 and 196, mask19_1 (5, 5) by entries
        // 194 and 197, and mask19_4 with a single 4 goes to entry 199.
        List<int> mask19_1 = new List<int>();
        mask19_1.Add(5);
        mask19_1.Add(5);

        List<int> mask19_2 = new List<int>();
        mask19_2.Add(3);
        mask19_2.Add(3);

        List<int> mask19_3 = new List<int>();
        mask19_3.Add(2);
        mask19_3.Add(2);

        List<int> mask19_4 = new List<int>();
        mask19_4.Add(4);

        List<int> mask19_5 = new List<int>();
        mask19_5.Add(3);
        mask19_5.Add(3);

        List<int> mask19_7 = new List<int>();
        mask19_7.Add(1);

        // The second and third arguments are 12 and 20 for entries 191–194 and 31 and 20 for
        // entries 195–197. The fifth argument is 202 except for entries 194 and 197, which pass
        // 204. Entry 199 passes the same arguments as entry 189, with a different list object of
        // equal contents.
        dataSet.Add(191, new BotInfo("walker1", 12, 20, 2, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_5, null));
        dataSet.Add(192, new BotInfo("walker2", 12, 20, 2, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_5, null));
        dataSet.Add(193, new BotInfo("walker3", 12, 20, 2, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_5, null));
        dataSet.Add(194, new BotInfo("walker1", 12, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_1, null));
        dataSet.Add(195, new BotInfo("walker2", 31, 20, 2, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_5, null));
        dataSet.Add(196, new BotInfo("walker3", 31, 20, 2, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_5, null));
        dataSet.Add(197, new BotInfo("walker3", 31, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_1, null));
        dataSet.Add(199, new BotInfo("team_mech", 20, 1000, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask19_4, null));


        // mask20_1 (2, 2) is shared by entries 201–204, mask20_2 (5, 1) by entries 205–207, and
        // mask20_5 with a single 4 goes to entry 209.
        List<int> mask20_1 = new List<int>();
        mask20_1.Add(2);
        mask20_1.Add(2);

        List<int> mask20_2 = new List<int>();
        mask20_2.Add(5);
        mask20_2.Add(1);

        List<int> mask20_3 = new List<int>();
        mask20_3.Add(2);
        mask20_3.Add(2);

        List<int> mask20_4 = new List<int>();
        mask20_4.Add(6);
        mask20_4.Add(6);

        List<int> mask20_5 = new List<int>();
        mask20_5.Add(4);

        List<int> mask20_6 = new List<int>();
        mask20_6.Add(1);

        // Entries 201–204 pass 31, 31 and 2, making entries 201 and 204 identical. Entries 205–207
        // pass 21, 21 and 1 with a fifth argument of 103, so 206 and 207 are identical. Entry 209
        // passes 20 and 1000, and no entry 208 is added.
        dataSet.Add(201, new BotInfo("walker1_k", 31, 31, 2, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_1, null));
        dataSet.Add(202, new BotInfo("walker2_k", 31, 31, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_1, null));
        dataSet.Add(203, new BotInfo("walker3_k", 31, 31, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_1, null));
        dataSet.Add(204, new BotInfo("walker1_k", 31, 31, 2, 102, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_1, null));
        dataSet.Add(205, new BotInfo("walker2", 21, 21, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_2, null));
        dataSet.Add(206, new BotInfo("walker3", 21, 21, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_2, null));
        dataSet.Add(207, new BotInfo("walker3", 21, 21, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_2, null));
        dataSet.Add(209, new BotInfo("walker3", 20, 1000, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_5, null));


        // mask21_3 (11, 5) is shared by six entries from 211 to 217 and holds 11, the largest list
        // value in the table apart from 1001. mask21_1 (5, 1) goes to entry 219.
        List<int> mask21_3 = new List<int>();
        mask21_3.Add(11);
        mask21_3.Add(5);

        List<int> mask21_1 = new List<int>();
        mask21_1.Add(5);
        mask21_1.Add(1);

        List<int> mask21_2 = new List<int>();
        mask21_2.Add(2);
        mask21_2.Add(2);

        List<int> mask21_4 = new List<int>();
        mask21_4.Add(6);
        mask21_4.Add(6);

        List<int> mask21_5 = new List<int>();
        mask21_5.Add(1);
        mask21_5.Add(1);

        List<int> mask21_6 = new List<int>();
        mask21_6.Add(1);

        // These six entries are the only ones in the table that pass 40 and 20 as the seventh and
        // eighth arguments. Entries 211 and 215, 212 and 216, and 213 and 217 are pairwise
        // identical; ids 214 and 218 are not added.
        dataSet.Add(211, new BotInfo("walker1_k", 31, 22, 2, 204, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(212, new BotInfo("walker2_k", 31, 32, 2, 203, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(213, new BotInfo("walker3_k", 31, 22, 2, 203, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(215, new BotInfo("walker1_k", 31, 22, 2, 204, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(216, new BotInfo("walker2_k", 31, 32, 2, 203, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(217, new BotInfo("walker3_k", 31, 22, 2, 203, 0.8f, 40, 20, 0, AIWeaponController.AIShootAccurate.LOW, mask21_3, null));
        dataSet.Add(219, new BotInfo("walker3", 21, 21, 1, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask21_1, null));


        // mask22_1 (1, 1) is shared by entries 221, 223 and 225–228; mask22_2 goes to entry 222
        // and mask22_5 to entry 224.
        List<int> mask22_1 = new List<int>();
        mask22_1.Add(1);
        mask22_1.Add(1);

        List<int> mask22_2 = new List<int>();
        mask22_2.Add(3);
        mask22_2.Add(3);

        List<int> mask22_3 = new List<int>();
        mask22_3.Add(7);
        mask22_3.Add(8);

        List<int> mask22_5 = new List<int>();
        mask22_5.Add(6);
        mask22_5.Add(6);

        List<int> mask22_4 = new List<int>();
        mask22_4.Add(1);
        mask22_4.Add(1);

        List<int> mask22_6 = new List<int>();
        mask22_6.Add(1);

        // Entries 225–227 pass 21 and 21, which makes 226 and 227 identical. Entry 228 uses the
        // team_mech name with a fifth argument of 204.
        dataSet.Add(221, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));
        dataSet.Add(222, new BotInfo("walker2", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_2, null));
        dataSet.Add(223, new BotInfo("walker3", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));
        dataSet.Add(224, new BotInfo("walker1", 20, 20, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_5, null));
        dataSet.Add(225, new BotInfo("walker2", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));
        dataSet.Add(226, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));
        dataSet.Add(227, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));
        dataSet.Add(228, new BotInfo("team_mech", 20, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask22_1, null));


        // mask23_1 holds three values (5, 2, 2) and is shared by entries 231, 233 and 235–238.
        // mask23_2 holds four 5s for entry 232, mask23_4 (10, 10, 9, 9) goes to entry 234, and
        // mask23_5 is passed as the final argument to entries 231 and 232.
        List<int> mask23_1 = new List<int>();
        mask23_1.Add(5);
        mask23_1.Add(2);
        mask23_1.Add(2);

        List<int> mask23_2 = new List<int>();
        mask23_2.Add(5);
        mask23_2.Add(5);
        mask23_2.Add(5);
        mask23_2.Add(5);

        List<int> mask23_3 = new List<int>();
        mask23_3.Add(7);
        mask23_3.Add(8);

        List<int> mask23_4 = new List<int>();
        mask23_4.Add(10);
        mask23_4.Add(10);
        mask23_4.Add(9);
        mask23_4.Add(9);

        List<int> mask23_6 = new List<int>();
        mask23_6.Add(1);
        mask23_6.Add(1);

        List<int> mask23_5 = new List<int>();
        mask23_5.Add(2);

        // The fourth argument is 3 for entries 231–234 and 2 for entries 235–238. Entry 231 passes
        // 30 and 30 with a fifth argument of 202, and entry 234 passes 32 and 32; entries 236 and
        // 237 are identical.
        dataSet.Add(231, new BotInfo("walker1", 30, 30, 3, 202, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, mask23_5));
        dataSet.Add(232, new BotInfo("walker2", 31, 31, 3, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_2, mask23_5));
        dataSet.Add(233, new BotInfo("walker3", 22, 22, 3, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, null));
        dataSet.Add(234, new BotInfo("walker1", 32, 32, 3, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_4, null));
        dataSet.Add(235, new BotInfo("walker2", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, null));
        dataSet.Add(236, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, null));
        dataSet.Add(237, new BotInfo("walker3", 21, 21, 2, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, null));
        dataSet.Add(238, new BotInfo("team_mech", 20, 20, 2, 204, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask23_1, null));


        // mask25_1 (1, 1) is shared by entries 1010 and 1011; mask25_2 goes to entry 1012 and
        // mask25_3 to entry 1013.
        List<int> mask25_1 = new List<int>();
        mask25_1.Add(1);
        mask25_1.Add(1);

        List<int> mask25_2 = new List<int>();
        mask25_2.Add(2);
        mask25_2.Add(2);

        List<int> mask25_3 = new List<int>();
        mask25_3.Add(6);
        mask25_3.Add(6);

        // Ids jump to 1010 here. These four entries pass 5, 0 and 10 as the seventh, eighth and
        // ninth arguments, the only entries with an eighth argument of 0. Entry 1010 passes 2012
        // and 12, the largest second argument in the table.
        dataSet.Add(1010, new BotInfo("walker3", 2012, 12, 3, 201, 0.8f, 5, 0, 10, AIWeaponController.AIShootAccurate.LOW, mask25_1, null));
        dataSet.Add(1011, new BotInfo("walker3", 1, 1, 3, 203, 0.8f, 5, 0, 10, AIWeaponController.AIShootAccurate.LOW, mask25_1, null));
        dataSet.Add(1012, new BotInfo("walker3", 1, 1, 3, 203, 0.8f, 5, 0, 10, AIWeaponController.AIShootAccurate.LOW, mask25_2, null));
        dataSet.Add(1013, new BotInfo("walker3", 21, 21, 3, 204, 0.8f, 5, 0, 10, AIWeaponController.AIShootAccurate.LOW, mask25_3, null));

        // mask26_1 is shared by entries 1030 and 1031, mask26_2 goes to entry 1032, mask26_3 is
        // shared by entries 1033 and 1034, mask26_4 goes to entry 1035, and mask26_5 (three 5s)
        // goes to entry 1036.
        List<int> mask26_1 = new List<int>();
        mask26_1.Add(1);
        mask26_1.Add(1);

        List<int> mask26_2 = new List<int>();
        mask26_2.Add(2);
        mask26_2.Add(2);

        List<int> mask26_3 = new List<int>();
        mask26_3.Add(4);
        mask26_3.Add(4);

        List<int> mask26_4 = new List<int>();
        mask26_4.Add(6);
        mask26_4.Add(6);

        List<int> mask26_5 = new List<int>();
        mask26_5.Add(5);
        mask26_5.Add(5);
        mask26_5.Add(5);

        // This is the only group with AIShootAccurate values other than LOW: entry 1030 passes
        // LOW, entries 1031–1035 MEDIUM, and entry 1036 HIGH. Entries 1030 and 1036 are the only
        // ones passing 0.5f as the sixth argument, and entry 1036 passes 20 as the ninth.
        dataSet.Add(1030, new BotInfo("walker3", 1, 1, 3, 203, 0.5f, 20, 10, 10, AIWeaponController.AIShootAccurate.LOW, mask26_1, null));
        dataSet.Add(1031, new BotInfo("walker3", 10, 10, 3, 203, 0.8f, 20, 10, 10, AIWeaponController.AIShootAccurate.MEDIUM, mask26_1, null));
        dataSet.Add(1032, new BotInfo("walker3", 10, 10, 3, 203, 0.8f, 20, 10, 10, AIWeaponController.AIShootAccurate.MEDIUM, mask26_2, null));
        dataSet.Add(1033, new BotInfo("walker3", 20, 20, 3, 203, 0.8f, 20, 10, 10, AIWeaponController.AIShootAccurate.MEDIUM, mask26_3, null));
        dataSet.Add(1034, new BotInfo("walker3", 30, 30, 3, 203, 0.8f, 20, 10, 10, AIWeaponController.AIShootAccurate.MEDIUM, mask26_3, null));
        dataSet.Add(1035, new BotInfo("walker3", 31, 31, 3, 204, 0.8f, 20, 10, 10, AIWeaponController.AIShootAccurate.MEDIUM, mask26_4, null));
        dataSet.Add(1036, new BotInfo("walker3", 22, 22, 3, 203, 0.5f, 20, 10, 20, AIWeaponController.AIShootAccurate.HIGH, mask26_5, null));

        // mask20_01 (9, 9, 2, 2) is a different list from mask20_1 despite the similar name, and
        // it goes only to entry 2000.
        List<int> mask20_01 = new List<int>();
        mask20_01.Add(9);
        mask20_01.Add(9);
        mask20_01.Add(2);
        mask20_01.Add(2);

        // Entry 2000 passes 31 and 31 with a fourth argument of 3 and a fifth of 203.
        dataSet.Add(2000, new BotInfo("walker3", 31, 31, 3, 203, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask20_01, null));

        // mask301_1 and mask301_2 each hold one value and are used only by entry 301, added here
        // after 2000 rather than next to the 2xx ids.
        List<int> mask301_1 = new List<int>();
        mask301_1.Add(5);

        List<int> mask301_2 = new List<int>();
        mask301_2.Add(10);

        dataSet.Add(301, new BotInfo("walker3", 21, 21, 2, 103, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask301_1, mask301_2));


        // mask1005 is created with no elements and passed as entry 1000's final argument, so this
        // entry gets an empty list where most entries pass null.
        List<int> mask1000 = new List<int>();
        mask1000.Add(5);

        List<int> mask1005 = new List<int>();

        // Entry 1000 is added last. It shares the name Strike with entries 11, 12 and 23, but
        // passes 1 rather than 1000 as the third argument, 2 rather than 1 as the fourth, and
        // mask1000 as its first list.
        dataSet.Add(1000, new BotInfo("Strike", 1, 1, 2, 100, 0.8f, 20, 10, 0, AIWeaponController.AIShootAccurate.LOW, mask1000, mask1005));
    }
}
