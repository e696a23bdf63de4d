/*
 * Holds loading-screen tips, each a preview image name with localized text, shuffled once and then
 * handed out in a cycle.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// tip data
/// </summary>
public sealed class LoadingScreenData
{
    /// <summary>
    /// Index of the next tip to return.
    /// </summary>
    int mPos = 0;

    List<KeyValuePair<string, string>> mData = new List<KeyValuePair<string, string>>();

    private LoadingScreenData()
	{
        Init();
    }

    /// <summary>
    /// Returns the tip at mPos and advances, wrapping to 0 after the last one. With 6 tips the
    /// calls return positions 0 to 5, then start again at 0.
    /// </summary>
    public void Get(out string previewImage, out string text)
    {
        var kv = mData[mPos];
        previewImage = kv.Key;
        text = kv.Value;

        mPos++;
        if(mPos >= mData.Count)
        {
            mPos = 0;
        }
    }

    private void Init()
    {
        // Localization.instance must be ready before Instance is first read, because the tip texts
        // are fetched here.
        mData.Add(new KeyValuePair<string, string>("load_mc", Localization.instance.Get("TIP_1")));
        mData.Add(new KeyValuePair<string, string>("load_sight", Localization.instance.Get("TIP_2")));
        mData.Add(new KeyValuePair<string, string>("load_defenser", Localization.instance.Get("TIP_3")));
        mData.Add(new KeyValuePair<string, string>("load_shield", Localization.instance.Get("TIP_4")));
        mData.Add(new KeyValuePair<string, string>("load_gen", Localization.instance.Get("TIP_5")));
        mData.Add(new KeyValuePair<string, string>("load_fcs", Localization.instance.Get("TIP_6")));

        int n = mData.Count;
        System.Random rnd = new System.Random();
        // A Fisher–Yates shuffle. Each pass swaps a random slot in 0 to n-1 with slot n-1 and then
        // shrinks n; for example, with n = 6 a pick of k = 2 swaps slots 2 and 5. The `% n` has no
        // effect, because Next(0, n) is already below n.
        while (n > 1)
        {
            int k = (rnd.Next(0, n)) % n;
            n--;
            var value = mData[k];
            mData[k] = mData[n];
            mData[n] = value;
        }
    }

    public static LoadingScreenData Instance
    {
        get { return Nested.instance; }
    }

    class Nested
    {
        internal static readonly LoadingScreenData instance = new LoadingScreenData();
    }
}
