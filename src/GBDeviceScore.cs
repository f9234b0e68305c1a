/*
 * Holds one leaderboard entry for a device player: a fixed value and player, plus a Rank that the
 * results classes renumber after sorting.
 */
using UnityEngine;

namespace Rentavel
{
public class GBDeviceScore : IGBLeaderboardScore
{
    private IGBPlayer _player = null;
    private long _value = 0;

    public GBDeviceScore(long score, int rank, IGBPlayer player)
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

    /// <summary>
    /// Settable so the leaderboard result classes can assign consecutive ranks after sorting.
    /// </summary>
    public int Rank { get; set; }

    public override string ToString()
    {
        return "" + this.Rank + ") " + this._player.ToString() + "=" + FormattedValue;
    }
}
}
