/*
 * Holds one leaderboard entry whose player must be a GBFakePlayer. Value and player are fixed at
 * construction, and Rank stays settable so result sets can renumber it.
 */
using UnityEngine;

namespace Rentavel
{
public class GBFakeLeaderboardScore : IGBLeaderboardScore
{
    private IGBPlayer _player = null;
    private long _value = 0;

    public GBFakeLeaderboardScore(long score, int rank, GBFakePlayer player)
    {
        this._value = score;
        this.Rank = rank;
        this._player = player;
    }
    public IGBPlayer Player
    {
        get { return this._player; }
    }

    public long Value
    {
        get { return this._value; }
    }

    public string FormattedValue
    {
        get { return GBLeaderboardScore.FormatIntegerScore(this.Value); }
    }

    public int Rank { get; set; }

    public override string ToString()
    {
        // Produces text such as "3) Name (GBFakePlayer2)=" followed by the formatted value.
        return "" + this.Rank + ") " + this._player.ToString() + "=" + FormattedValue;
    }
}
}
