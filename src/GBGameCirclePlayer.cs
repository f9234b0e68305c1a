/*
 * Adapts a GameCircle AGSPlayer to the GBPlayerBase player model, reading ID and alias straight
 * from the wrapped player and keeping the friend and local flags fixed at construction. Only a
 * local player can load friends: LoadFriends chains a friend-ID request into a batch request for
 * those IDs, fills friendsCache and reports through DistributeLoadFriendsEvent. IsMyFriend and
 * MatchesAGSPlayer compare by player ID against that cache, so friend checks made before a
 * successful LoadFriends return false. Photos go through GBPlayerUtilities into
 * GBPlayerImageCache, and Photo reads them from there.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Player for IGBGameServices.
	/// </summary>
    public class GBGameCirclePlayer : GBPlayerBase
	{
		private bool _isFriend;
		private bool _isLocalPlayer;
		
		private AGSPlayer _player;
		
		/// <summary>
		/// Replaced as a whole on each successful friend load, and left untouched when either
		/// request fails, so IsMyFriend keeps using the previous list.
		/// </summary>
		private List<GBGameCirclePlayer> friendsCache = new List<GBGameCirclePlayer>();

		/// <summary>
		/// Initializes a new instance of the <see cref="Rentavel.GBGameCirclePlayer"/> class.
		/// </summary>
		/// <param name="player">Player.</param>
		/// <param name="isFriend">If set to <c>true</c> is friend.</param>
		/// <param name="isLocalPlayer">If set to <c>true</c> is local player.</param>
		public GBGameCirclePlayer(AGSPlayer player, bool isFriend, bool isLocalPlayer = false)
		{
			_player = player;
			_isFriend = isFriend;
			_isLocalPlayer = isLocalPlayer;
		}


		public override string ID { get { return _player.playerId; } }
		public override string Alias {  get { return _player.alias; } }
		/// <summary>
		/// DisplayName returns the alias too, so both properties always give the same string.
		/// </summary>
		public override string DisplayName {  get { return _player.alias; } }
		public override bool IsFriend {  get { return _isFriend; } }
		public override bool IsLocalPlayer { get { return _isLocalPlayer; } }
		
		public override bool CanLoadFriends { get { return IsLocalPlayer; } }
		/// <summary>
		/// Looks up the shared image cache by ID, so this is null until LoadPlayerPhoto, or another
		/// instance with the same ID, has stored an image.
		/// </summary>
		public override Texture2D Photo { get { return GBPlayerImageCache.Instance.GetImage(this); } }

        // Pass through peer
		public AGSPlayer Peer { get { return _player; } }
		
		public override void LoadFriends()
		{
			if(IsLocalPlayer)
			{
				Action<AGSRequestFriendIdsResponse> gameCircleGetIDsCallback = null;
				gameCircleGetIDsCallback = delegate(AGSRequestFriendIdsResponse responseA) {
					// Each handler removes itself before doing anything else so that it handles
					// only this one response; otherwise a later request by any caller would run it
					// again.
					AGSPlayerClient.RequestFriendIdsCompleted -= gameCircleGetIDsCallback;
					
					if (responseA.IsError())
					{
						DistributeLoadFriendsEvent(null, new GBGameServicesError("Loading friends ids error: " + responseA.error, GBGameServicesError.LOAD_FRIENDS_ERROR, "Amazon"));
						return;
					}
					
					Action<AGSRequestBatchFriendsResponse> gameCircleGetFriendsCallback = null;
					gameCircleGetFriendsCallback = delegate(AGSRequestBatchFriendsResponse responseB)
					{
						AGSPlayerClient.RequestBatchFriendsCompleted -= gameCircleGetFriendsCallback;
						
						if (responseB.IsError())
						{
							DistributeLoadFriendsEvent(null, new GBGameServicesError("Loading friends data error: " + responseB.error, GBGameServicesError.LOAD_FRIENDS_ERROR, "Amazon"));
							return;
						}
						
						friendsCache.Clear();
						
						List<IGBPlayer> friends = new List<IGBPlayer>();
						
						for(int i = 0; i < responseB.friends.Count; i++)
						{
							// Friends are built with isFriend true and the default isLocalPlayer
							// false, so their own LoadFriends reports the not-supported error.
							var gbp = new GBGameCirclePlayer(responseB.friends[i], true);

							friends.Add(gbp);
							friendsCache.Add(gbp);
						}
						
						DistributeLoadFriendsEvent(friends, null);
					};
					
					AGSPlayerClient.RequestBatchFriendsCompleted += gameCircleGetFriendsCallback;
					AGSPlayerClient.RequestBatchFriends(responseA.friendIds);
				};

				AGSPlayerClient.RequestFriendIdsCompleted += gameCircleGetIDsCallback;
				AGSPlayerClient.RequestFriendIds();
			}
			else
			{
				DistributeLoadFriendsEvent(null, new GBGameServicesError("Loading friends is not supported by the non-local player.", GBGameServicesError.LOAD_FRIENDS_FOR_PLAYER_NOT_SUPPORTED));
			}
		}

		public override void LoadPlayerPhoto()
		{
            GBPlayerUtilities.LoadPlayerPhotoFromURL(_player.avatarUrl, this, 
                delegate(GBGameServicesError errorOrNull)
                {
                    DistributeLoadPhotoEvent(errorOrNull);
                });
		}

		public override void Dispose()
		{
			
		}
		
		public bool IsMyFriend(AGSPlayer p)
		{
			for(int i = 0; i < friendsCache.Count; ++i)
			{
				if(friendsCache[i].MatchesAGSPlayer(p))
				{
					return true;
				}
			}
			
			return false;
		}

		public bool MatchesAGSPlayer(AGSPlayer p)
		{
			if(p == null)
			{
				return false;
			}
			
			return this.ID == p.playerId;
		}
		
		public override string ToString ()
		{
			return string.Empty + DisplayName + " (" + ID + ")";
		}
	}
}
