/*
 * Gives IGBPlayer implementations the two completion events for friend and photo loading, and
 * leaves the player data and the load requests abstract. Subclasses finish a load by calling the
 * matching Distribute method.
 */
using System.Collections.Generic;

using UnityEngine;

namespace Rentavel
{
	/// <summary>
	/// Base implementation of IGBPlayer.
	/// </summary>
	public abstract class GBPlayerBase : IGBPlayer
	{
		protected GBPlayerBase() 
		{
		}

		public event GBGameServicesLoadFriendsCallback LoadFriendsFinished;
		public event GBGameServicesLoadPlayerPhotoCallback LoadPlayerPhotoFinished;

		public abstract string ID { get; }
		
		public abstract string Alias { get; }
		
		public abstract string DisplayName { get; }
		
		public abstract bool IsFriend { get; }
		
		public abstract bool IsLocalPlayer { get; }
		
		public abstract bool CanLoadFriends { get; }

		public abstract Texture2D Photo { get; }

		public abstract void LoadFriends();

		public abstract void LoadPlayerPhoto();

		public abstract void Dispose();

		protected void DistributeLoadFriendsEvent(List<IGBPlayer> data, GBGameServicesError error)
		{
			// Copied to a local before the check so the call uses the subscribers seen by the
			// check.
			GBGameServicesLoadFriendsCallback handler = LoadFriendsFinished;
			if(handler != null)
			{
				handler(data, error);
			}
		}

		protected void DistributeLoadPhotoEvent(GBGameServicesError error)
		{
			GBGameServicesLoadPlayerPhotoCallback handler = LoadPlayerPhotoFinished;
			if(handler != null)
			{
				// The event passes this player, so one handler attached to several players can
				// tell which photo finished.
				handler(this, error);
			}
		}
	}

}
