/*
 * Holds one leaderboard row, the player id, name, score and rank, all set once by the constructor.
 */
using UnityEngine;

namespace NORDEREN
{
    public class RankData
    {
        public string id;
        public string name;
        public int score;
        public int rank;

        public RankData( string pId,string pName,int vScore,int vRank)
        {
            id = pId;
            name = pName;
            score = vScore;
            rank = vRank;
        }
    }
}
