using System;
using System.Collections.Generic;

public static class DataManager
{
    public static int Coin = Saver.GetCoin();
    public static string forceItem;

    public static int Level
    {
        get { return Saver.GetLevel(); }
        set { Saver.SaveLevel(value); }
    }

    public static Dictionary<int, string> Items
    {
        get { return Saver.GetItem(); }
    }

    // Item 0 comes free, so the first buy costs 100 and each later one 100 more.
    public static int GetPrice()
    {
        return 100 * Math.Max(1, Items.Count);
    }
}
