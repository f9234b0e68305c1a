/*
 * Extends GBDevicePlayer with a photo given at construction instead of the image cache. IDs use
 * the "GBFakePlayer" prefix.
 */
using UnityEngine;

namespace Rentavel
{
public class GBFakePlayer : GBDevicePlayer
{
    private Texture2D _photo = null;

    public GBFakePlayer(string displayName, Texture2D photo) : base(displayName)
    {
        this._photo = photo;
    }

    public GBFakePlayer(string displayName, GameObject photo) : base(displayName)
    {
        // This overload leaves _photo null, so Photo is null and LoadPlayerPhoto reports an error;
        // the image is kept only as AltPhoto.
        this.AltPhoto = photo;
    }

    protected override string IdPrefix
    {
        get { return "GBFakePlayer"; }
    }

    public override Texture2D Photo
    {
        get { return this._photo; }
    }

    public GameObject AltPhoto { get; private set; }
}
}
