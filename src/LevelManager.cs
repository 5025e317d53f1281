/*
 * Init parses every level from a text resource, and it must run before InitLevel. InitLevel builds
 * the saved level's grid, counts its items, places the player and sends the level and progress
 * events to the UI. Grid calls OnEatItem for each item eaten. On the last one OnEatItem starts
 * LevelClear, which waits for the player to stop. NextLevel saves level + 1, clears the grid and
 * builds the next level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelManager : Singleton<LevelManager>
{
    public int totalItems;
    int eatenItems;
    List<string[]> levels = new List<string[]>();

    /// <summary>
    /// The level data holds levels as blocks of rows, one blank line between blocks.
    /// </summary>
    public void Init()
    {
        levels.Clear();
        List<string> rows = new List<string>();
        // The appended "\n" makes the last block get added even when the file does not end with a
        // blank line.
        foreach (string line in (Resources.Load<TextAsset>(Consts.Path_Level).text + "\n").Split('\n'))
        {
            // Trim removes spaces and a trailing '\r'. Several blank lines in a row do not create
            // empty levels, because an empty rows list is not added.
            string row = line.Trim();
            if (row.Length > 0)
            {
                rows.Add(row);
            }
            else if (rows.Count > 0)
            {
                levels.Add(rows.ToArray());
                rows.Clear();
            }
        }
    }

    /// <summary>
    /// Past the last level the levels start over.
    /// </summary>
    public void InitLevel()
    {
        int level = DataManager.Level;
        // The level must be at least 1. With 5 levels, level 7 gives index 6 % 5 = 1, the second
        // block.
        string[] rows = levels[(level - 1) % levels.Count];
        GridManager.Instance.CreateGrids(rows);
        totalItems = 0;
        eatenItems = 0;
        // Without an 'S' the player starts at row 0, column 0.
        int startRow = 0, startCol = 0;
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < rows[r].Length; c++)
            {
                if (rows[r][c] == 'o')
                {
                    totalItems++;
                }
                else if (rows[r][c] == 'S')
                {
                    startRow = r;
                    startCol = c;
                }
            }
        }
        Player.Instance.Init(startRow, startCol);
        Player.Instance.Show();
        UI.Instance.EventHandler("E_UpdateLevel", new EvtArgs { Level = level });
        UpdateProgress();
        UI.Instance.EventHandler("E_OnInGamePage");
        Game.Instance.UmengStartLevel(level);
    }

    public void OnEatItem()
    {
        eatenItems++;
        UpdateProgress();
        // The equality fires once, on the last item eaten. A level with no 'o' never reaches it
        // through this path.
        if (eatenItems == totalItems)
        {
            Game.Instance.UmengFinishLevel(DataManager.Level);
            StartCoroutine(LevelClear());
        }
    }

    void UpdateProgress()
    {
        UI.Instance.EventHandler("E_UpdateProgress", new EvtArgs { CurrentItems = eatenItems, TotalItems = totalItems });
    }

    // Waits for the slide to end, then keeps the player from taking more swipes.
    IEnumerator LevelClear()
    {
        while (Player.Instance.fsm.State == Player.States.Moving)
        {
            yield return null;
        }
        Player.Instance.fsm.ChangeState(Player.States.NonActive);
        UI.Instance.EventHandler("E_LevelClear");
        UI.Instance.EventHandler("E_OnWinPage", new EvtArgs { TotalItems = totalItems });
    }

    public void CollectCoins(int mul)
    {
        StartCoroutine(Collect(mul));
    }

    IEnumerator Collect(int mul)
    {
        // Sends totalItems + 1 coin events 0.1 s apart. For example, 5 items give 6 events over
        // about 0.6 s.
        for (int i = 0; i < totalItems + 1; i++)
        {
            UI.Instance.EventHandler("E_CollectCoin", new EvtArgs { CoinValue = mul, CoinPosition = Player.Instance.transform.position });
            yield return new WaitForSeconds(0.1f);
        }
        // A multiplier of 1 ends with one event name, and any other multiplier ends with the
        // other.
        UI.Instance.EventHandler(mul == 1 ? "E_WinPageEndCollectCoin" : "E_WinPageEndCollectCoinNoAD");
    }

    public void NextLevel()
    {
        // The setter writes the new level to PlayerPrefs at once.
        DataManager.Level = DataManager.Level + 1;
        GridManager.Instance.ResetGrids();
        InitLevel();
    }
}
