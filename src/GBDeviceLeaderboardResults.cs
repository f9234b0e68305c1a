/*
 * Holds one page of leaderboard scores, sorted best first by SortByScore and trimmed to the
 * requested count. Ranks are renumbered consecutively starting from the lowest rank among the
 * inputs. The protected constructor copies only the title, requested count and local score from
 * another result set and leaves Scores empty for a subclass to fill.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rentavel
{
public class GBDeviceLeaderboardResults : IGBLeaderboardResults
{
    private string _title = null;
    private int _requestedCount = 0;
    private IGBLeaderboardScore _localPlayerScore = null;

    /// <summary>
    /// Scores starts empty here; a subclass such as GBMergedLeaderboardResults adds and ranks the
    /// entries itself.
    /// </summary>
    protected GBDeviceLeaderboardResults(IGBLeaderboardResults baseSet, bool higherIsBetter)
    {
        this.Scores = new List<IGBLeaderboardScore>();
        this._title = baseSet.Title;
        this._requestedCount = baseSet.RequestedCount;
        this._localPlayerScore = baseSet.LocalPlayerScore;
        this.HigherIsBetter = higherIsBetter;
    }

    public GBDeviceLeaderboardResults(string title,
                                      List<IGBLeaderboardScore> scores,
                                      IGBLeaderboardScore localPlayerScore,
                                      int requestedCount = -1,
                                      bool higherIsBetter = true)
    {
        // A requestedCount of -1 keeps every given score.
        if (requestedCount == -1) requestedCount = scores.Count;
        this.Scores = new List<IGBLeaderboardScore>();
        this._title = title;
        this._localPlayerScore = localPlayerScore;
        this._requestedCount = requestedCount;
        this.HigherIsBetter = higherIsBetter;

        // The input list is copied into a new list, so sorting and trimming do not reorder the
        // caller's list.
        this.Scores.AddRange(scores);
        this.Scores.Sort(SortByScore);
        while (this.Scores.Count > requestedCount) this.Scores.RemoveAt(this.Scores.Count - 1);
        
        // Reads scores[0], so the list must hold at least one score. The starting rank is the
        // lowest input rank, e.g. inputs ranked 5, 3 and 4 are renumbered 3, 4 and 5 in sorted
        // order.
        int rank = scores[0].Rank;
        for (int i = 1; i < scores.Count; ++i)
            if (scores[i].Rank < rank)
                rank = scores[i].Rank;
        // Rank is written on the score objects held in Scores, overwriting the ranks that came in.
        for (int i = 0; i < this.Scores.Count; ++i) 
            this.Scores[i].Rank = rank++;
    }

    public string Title
    {
        get { return this._title; }
    }

    public int Count
    {
        get { return this.Scores.Count; }
    }

    public int RequestedCount
    {
        get { return this._requestedCount; }
    }

    public IGBLeaderboardScore ScoreForIndex(int i)
    {
        return this.Scores[i];
    }

    protected List<IGBLeaderboardScore> Scores { get; set; }

    public IGBLeaderboardScore LocalPlayerScore
    {
        get { return this._localPlayerScore; }
    }

    public bool HigherIsBetter { get; private set; }

    /// <summary>
    /// Orders nulls last. When HigherIsBetter is true the comparison is inverted so larger values
    /// come first, e.g. values 20 and 10 compare as -1, placing 20 ahead.
    /// </summary>
    protected int SortByScore(IGBLeaderboardScore a, IGBLeaderboardScore b)
    {
        int left = -1;
        int right = 1;

        if (a == null && b == null)
            return 0;
        else if (a == null)
            return right;
        else if (b == null)
            return left;

        // On equal values the local player sorts first.
        int result = a.Value.CompareTo(b.Value);
        if (HigherIsBetter)
            result *= -1;

        if (result == 0)
        { //make sure there is only one instance in top list
            if (a.Player.IsLocalPlayer && b.Player.IsLocalPlayer) { }
            else if (a.Player.IsLocalPlayer) result = left;
            else if (b.Player.IsLocalPlayer) result = right;
        }
        return result;
    }

}
}
