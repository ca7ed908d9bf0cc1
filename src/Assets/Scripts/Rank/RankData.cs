/*
 * Connects the rank server to the rank panel. NewPlayer and GetRank start requests through
 * NetworkManager. The private callbacks parse each JSON reply with MiniJSON and pass typed results
 * to RankPanel's static callbacks. A successful rank reply becomes a list of RankItemData in reply
 * order, plus an entry for the local player.
 */
using UnityEngine;

using MiniJSON;

using System.Collections.Generic;

public class RankData  
{
    /// <summary>Attempt to create a new player with given nickname, return done by OnNewPlayerReturn
    /// </summary>
    /// <param name="name"></param>
    public static void NewPlayer(string name)
    {
        NetworkManager.NewPlayer(name, OnNewPlayerReturn);
    }

    private static void OnNewPlayerReturn(bool success, string text)
    {
        // The reply is parsed before success is checked, so even a failed reply's text goes
        // through Json.Deserialize.
        Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize(text);
        if (success)
        {
            // On success the reply is a JSON object with a "Code" field. RankPanel reads 1 as a
            // duplicate name, 2 as an inappropriate name and any other value as accepted.
            RankPanel.OnNewPlayerReturn(true, System.Convert.ToInt32(json["Code"]));
        }
        else
        {
            // RankPanel checks success before it reads the code, so this 2 is not shown as a name
            // error.
            RankPanel.OnNewPlayerReturn(false, 2);
        }
    }

    public static void GetRank()
    {
        NetworkManager.GetRank(OnRankGet);
    }

    private static void OnRankGet(bool success, string text)
    {
        if (success)
        {
            List<object> ranks = (List<object>)Json.Deserialize(text);
            RankItemData myRank;
            List<RankItemData> rankItems = GetRankList(ranks, out myRank);
            RankPanel.OnRankGet(true, rankItems, myRank);
        }
        else
        {
            RankPanel.OnRankGet(false, null, null);
        }
    }

    private static List<RankItemData> GetRankList(List<object> rankList, out RankItemData myRank)
    {
        // The default entry has Rank -1, which RankItem shows as "No rank", and is built from
        // local DataManager values. This way the player's own row appears even when the server
        // list does not contain them.
        myRank = new RankItemData
        {
            Rank = -1,
            Name = DataManager.GetRankName(),
            Level = DataManager.GetCurrentRankLevel(),
            Star = DataManager.GetCurrentRankLevelStar(),
            Cost = DataManager.GetCurrentRankLevelCost()
        };

        List<RankItemData> rankItems = new List<RankItemData>();

        for (int i = 0; i < rankList.Count; i++)
        {
            List<object> rankData = (List<object>)rankList[i];
            // Each row is a JSON array: 0 is compared to the UUID, 1 is the name, 2 the level, 3
            // the cost and 4 the star count. Rank is the 1-based position, so the server's order
            // is the ranking.
            RankItemData rankItem = new RankItemData
            {
                Rank = i + 1,
                Name = rankData[1].ToString(),
                Level = System.Convert.ToInt32(rankData[2]),
                Star = System.Convert.ToInt32(rankData[4]),
                Cost = System.Convert.ToInt32(rankData[3]),
            };

            // try to set my rank
            if (rankItem.Name == DataManager.GetRankName() && rankData[0].ToString() == DataManager.GetUUID())
            {
                // Both name and UUID must match. If several rows match, the last one wins.
                myRank = rankItem;
            }

            rankItems.Add(rankItem);
        }

        return rankItems;
    }
}
