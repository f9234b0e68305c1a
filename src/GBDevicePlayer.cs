/*
 * Gives a local, non-networked player an ID, alias and friend/local flags. IDs are made from a
 * prefix plus a static counter shared by this class and its subclasses, so they are unique within
 * the process, e.g. "Player1", then "GBFakePlayer2". Friends cannot be loaded, and the photo comes
 * from the shared GBPlayerImageCache.
 */
using UnityEngine;

namespace Rentavel
{
public class GBDevicePlayer : GBPlayerBase
{
    /// <summary>
    /// Incremented before use, so the first ID ends in 1; subclasses share this counter.
    /// </summary>
    private static int id_counter = 0;

    private string _id = null;
    private string _alias = null;
    private bool _isFriend = false;
    private bool _isLocal = false;

    public GBDevicePlayer(string displayName, bool isLocal = false, bool isFriend = false)
    {
        this._id = IdPrefix + (++GBDevicePlayer.id_counter);
        this._alias = displayName;
        this._isLocal = isLocal;
        this._isFriend = isFriend;
    }

    /// <summary>
    /// Read during construction, so a subclass override changes the prefix of every ID it creates.
    /// </summary>
    protected virtual string IdPrefix
    {
        get { return "Player"; }
    }

    public override string ID
    {
        get { return this._id; }
    }

    public override string Alias
    {
        get { return this._alias; }
    }

    public override string DisplayName
    {
        get { return this._alias; }
    }

    public override bool IsFriend
    {
        get { return this._isFriend; }
    }

    public override bool IsLocalPlayer
    {
        get { return this._isLocal; }
    }

    public override bool CanLoadFriends
    {
        get { return false; }
    }

    public override Texture2D Photo
    {
        // Looked up on each read; the photo is not stored in the player.
        get { return GBSingletonMonoBehaviour<GBPlayerImageCache>.Instance.GetImage(this); }
    }

    public override void LoadFriends()
    {
        // Always fails with LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED. Device players cannot load friends.
        this.DistributeLoadFriendsEvent(null, new GBGameServicesError("Loading friends is not supported by device players.", GBGameServicesError.LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED));
    }

    public override void LoadPlayerPhoto()
    {
        // Nothing is fetched here: success is reported only if the cache already has an image for
        // this player.
        if (this.Photo != null)
            this.DistributeLoadPhotoEvent(null);
        else
            this.DistributeLoadPhotoEvent(GBGameServicesError.CreateCouldNotLoadImageException());
    }

    public override void Dispose()
    {
    }

    public override string ToString()
    {
        // Produces text such as "Alice (Player1)".
        return "" + this.DisplayName + " (" + this.ID + ")";
    }
}
}
