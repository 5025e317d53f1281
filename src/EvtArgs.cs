/*
 * One bag of values passed with UI events; each event fills only the fields it uses.
 */
using UnityEngine;

public class EvtArgs
{
    public int CurrentItems;
    public int TotalItems;
    public int Level;
    public int CoinValue;
    public Vector3 CoinPosition;
    public string date;
}
