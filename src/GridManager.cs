/*
 * CreateGrids turns level rows into a row-by-column array of cells and leaves holes as null.
 * GetGrid bounds-checks lookups into that array. GetMovableGrids walks from a cell in one
 * direction until it meets a hole or the edge. ResetGrids destroys the cells and empties the array
 * before the next level is built.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds a level's cells from rows of characters: '.' no cell, 'o' a cell with an item, 'S' the
/// start cell. Row r, column c sits at local (c, -r).
/// </summary>
public class GridManager : Singleton<GridManager>
{
    Grid[,] grids = new Grid[0, 0];

    public void CreateGrids(string[] rows)
    {
        int cols = 0;
        foreach (string row in rows)
        {
            cols = Math.Max(cols, row.Length);
        }
        // Rows can differ in length, so the width is the longest row. Cells past the end of a
        // shorter row stay null.
        grids = new Grid[rows.Length, cols];
        for (int r = 0; r < rows.Length; r++)
        {
            for (int c = 0; c < rows[r].Length; c++)
            {
                // A '.' leaves a null entry, which GetGrid returns and the walk treats as a wall.
                if (rows[r][c] == '.')
                {
                    continue;
                }
                GameObject go = new GameObject("cell " + r + " " + c);
                go.transform.SetParent(transform);
                go.transform.localPosition = new Vector3(c, -r, 0);
                Grid grid = go.AddComponent<Grid>();
                grid.Row = r;
                grid.Col = c;
                // 'S' and any character other than '.' or 'o' make a cell without an item.
                grid.hasItem = rows[r][c] == 'o';
                if (grid.hasItem)
                {
                    Transform item = new GameObject("item").transform;
                    item.SetParent(go.transform);
                    item.localPosition = Vector3.zero;
                }
                grids[r, c] = grid;
            }
        }
    }

    public Grid GetGrid(int r, int c)
    {
        // An out-of-range cell gives null, the same as a hole.
        if (r < 0 || c < 0 || r >= grids.GetLength(0) || c >= grids.GetLength(1))
        {
            return null;
        }
        return grids[r, c];
    }

    public List<Grid> GetMovableGrids(Direction dir, int r, int c)
    {
        // For example, Right from (2, 1) gives dr 0 and dc 1, so the walk checks (2, 2), (2, 3)
        // and so on.
        int dr = dir == Direction.Up ? -1 : dir == Direction.Down ? 1 : 0;
        int dc = dir == Direction.Left ? -1 : dir == Direction.Right ? 1 : 0;
        List<Grid> list = new List<Grid>();
        Grid next = GetGrid(r + dr, c + dc);
        // The list is in travel order and stops before the first null. It is empty when the
        // neighbouring cell is already blocked.
        while (next != null)
        {
            list.Add(next);
            next = GetGrid(next.Row + dr, next.Col + dc);
        }
        return list;
    }

    public void ResetGrids()
    {
        foreach (Grid grid in grids)
        {
            if (grid != null)
            {
                Destroy(grid.gameObject);
            }
        }
        // After reset GetGrid returns null everywhere until CreateGrids runs again.
        grids = new Grid[0, 0];
    }
}
