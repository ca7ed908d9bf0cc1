/*
 * Plain data for one leaderboard row; Rank -1 means unranked.
 */
using UnityEngine;

public class RankItemData
{
    public string Name;
    public int Level;
    public int Star;
    public int Cost; 

    public int Rank = -1;
}
