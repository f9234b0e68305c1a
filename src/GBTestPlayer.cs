/*
 * Test player built on GBDevicePlayer that carries an image URL for photo loading and answers
 * friend requests with fixed data instead of calling a service.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Test player that has a settable image and isFriend.
	/// </summary>
    public class GBTestPlayer : GBDevicePlayer
    {
        string ImageUrl;

		public GBTestPlayer(string displayName, string imageUrl = null, bool isFriend = false) : base(displayName, false, isFriend) 
		{
            ImageUrl = imageUrl;
		}

        protected override string IdPrefix { get { return "GBTestPlayer"; } }
	
		public override bool CanLoadFriends { get { return IsLocalPlayer; } }

		/// <summary>
		/// Answers at once with four new friend players that share this player's image URL; it runs
		/// even when CanLoadFriends is false.
		/// </summary>
		public override void LoadFriends()
		{
			List<IGBPlayer> friends = new List<IGBPlayer>();
			
			friends.Add(new GBTestPlayer("Friend 1", ImageUrl, true));
			friends.Add(new GBTestPlayer("Friend 2", ImageUrl, true));
			friends.Add(new GBTestPlayer("Friend 3", ImageUrl, true));
			friends.Add(new GBTestPlayer("Friend 4", ImageUrl, true));
			
			DistributeLoadFriendsEvent(friends, null);
		}

		public override void LoadPlayerPhoto()
		{
            // A null ImageUrl is passed on unchanged to the shared URL loader.
            GBPlayerUtilities.LoadPlayerPhotoFromURL(ImageUrl, this, 
                delegate(GBGameServicesError errorOrNull) {
                    DistributeLoadPhotoEvent(errorOrNull);
                });
		}
    }
}
