/*
 * Merges an existing result set with extra scores, then sorts, trims to the base set's requested
 * count and renumbers ranks. Under FAVOR_NONE every extra score competes. Under FAVOR_BASE_SET all
 * base scores stay and only the best extras fill the empty slots; any other type adds no extras.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rentavel
{
public class GBMergedLeaderboardResults : GBDeviceLeaderboardResults
{
    public GBMergedLeaderboardResults(IGBLeaderboardResults baseSet,
                                      bool higherIsBetter,
                                      GBMergedLeaderboardResultsType type = GBMergedLeaderboardResultsType.FAVOR_NONE,
                                      params IGBLeaderboardScore[] additionalScores) : base(baseSet, higherIsBetter)
    {
        this.Type = type;

        for (int i = 0; i < baseSet.Count; ++i) 
            this.Scores.Add(baseSet.ScoreForIndex(i));

        switch (type)
        {
            case GBMergedLeaderboardResultsType.FAVOR_NONE:
                for (int i = 0; i < additionalScores.Length; ++i) 
                    this.Scores.Add(additionalScores[i]);
                break;
            case GBMergedLeaderboardResultsType.FAVOR_BASE_SET:
                // The number of open slots, e.g. RequestedCount 10 with 7 base scores lets at most
                // the 3 best extra scores in.
                int diff = baseSet.RequestedCount - baseSet.Count;
                List<IGBLeaderboardScore> sorted = new List<IGBLeaderboardScore>();
                sorted.AddRange(additionalScores);
                sorted.Sort(SortByScore);
                for (int i = 0; i < diff && i < sorted.Count; ++i) 
                    this.Scores.Add(sorted[i]);
                break;
        }
        this.Scores.Sort(SortByScore);
        while (this.Scores.Count > baseSet.RequestedCount) this.Scores.RemoveAt(this.Scores.Count - 1);

        // Ranks continue from the base set's first entry, or start at 1 when the base set is
        // empty.
        int rank = baseSet.Count == 0 ? 1 : baseSet.ScoreForIndex(0).Rank;
        for (int i = 0; i < this.Scores.Count; ++i) this.Scores[i].Rank = rank++;
    }

    public GBMergedLeaderboardResultsType Type { get; private set; }
}
}
